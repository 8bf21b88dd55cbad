/*
 * Result and Result<T> are the concrete outcomes behind IResultBase and IResult<T>. Their static
 * factories build an instance with Succeeded set and, when one is given, a single message.
 */
using System.Collections.Generic;

namespace GARLELIO.FloatingLicenseServer.Shared.Wrapper
{
    /// <summary>
    /// Result without data; the factories set Succeeded and the message.
    /// </summary>
    public class Result : IResultBase
    {
        /// <summary>
        /// Starts as an empty list, so a result built without a message, such as Success(data),
        /// still has a non-null list to read.
        /// </summary>
        public List<string> Messages { get; set; } = new List<string>();

        public bool Succeeded { get; set; }

        public static IResultBase Fail(string message)
        {
            return new Result { Succeeded = false, Messages = new List<string> { message } };
        }

        public static IResultBase Success(string message)
        {
            return new Result { Succeeded = true, Messages = new List<string> { message } };
        }
    }

    /// <summary>
    /// Result that carries data; Data keeps its default value on failure.
    /// </summary>
    public class Result<T> : Result, IResult<T>
    {
        public T Data { get; set; }

        /// <summary>
        /// Hides Result.Fail so the typed form returns Result&lt;T&gt;, whose Data stays
        /// default(T).
        /// </summary>
        public new static Result<T> Fail(string message)
        {
            return new Result<T> { Succeeded = false, Messages = new List<string> { message } };
        }

        /// <summary>
        /// Sets no message, so Messages keeps the initializer's empty list.
        /// </summary>
        public static Result<T> Success(T data)
        {
            return new Result<T> { Succeeded = true, Data = data };
        }

        public static Result<T> Success(T data, string message)
        {
            return new Result<T> { Succeeded = true, Data = data, Messages = new List<string> { message } };
        }
    }
}
