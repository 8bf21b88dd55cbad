/*
 * Message-less exception, thrown when pagination receives a null query.
 */
using System;

namespace GARLELIO.FloatingLicenseServer.Application.Exceptions
{
    public class ApiException : Exception
    {
        public ApiException() { }
    }
}
