// Stand-in for the public-IP service that AppConfiguration.PublicIpAPI names, which can't be reached
// here: a small HTTP service on loopback that answers the caller's address as plain text.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var app = WebApplication.CreateBuilder(args).Build();
app.MapGet("/", (HttpContext context) => context.Connection.RemoteIpAddress.ToString());
app.Run(args.Length == 0 ? "http://127.0.0.1:5081" : null);
