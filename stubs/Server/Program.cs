// Stand-in for the app's backend (the program's REST API, which can't be had here): an ASP.NET Core
// minimal API on loopback, in-memory store seeded from seed.json. It does the real work the app's
// calls rest on: it checks passwords, issues and checks the bearer token, moves points, stores
// orders, addresses and uploads. Codes and mails it "sends" are written to its log (standard
// output).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NorleTro.Server
{
    /// <summary>One call: its JSON body (or empty), query string and session (null when anonymous).</summary>
    public class Call
    {
        public JObject Body { get; init; }
        public IQueryCollection Query { get; init; }
        public Session Session { get; init; }
        public int Status { get; set; } = 200;

        public string Q(string name) => Query[name].FirstOrDefault() ?? Body[name]?.ToString();
        public int QInt(string name) => int.TryParse(Q(name), out var value) ? value : 0;
    }

    public static class Backend
    {
        public static string DefaultUrl = "http://localhost:5058/";

        /// <summary>Builds the server on the given URL (port 0 takes a free one) over the store.</summary>
        public static WebApplication Create(string url, Store store)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url.TrimEnd('/'));
            var app = builder.Build();
            var routes = new Routes(app, store);
            SessionApi.Map(routes);
            ProgramApi.Map(routes);
            AccountApi.Map(routes);
            HomeApi.Map(routes);
            CatalogApi.Map(routes);
            MissionApi.Map(routes);
            BenefitApi.Map(routes);
            ProfileApi.Map(routes);
            PaymentApi.Map(routes);
            MarketingApi.Map(routes);
            // The uploads, at the links their answers gave (an image view asks without a token).
            foreach (var folder in new[] { "recursos", "facturas" })
            {
                app.MapGet("/" + folder + "/{name}", (string name) =>
                {
                    byte[] file;
                    lock (store.Gate)
                    {
                        store.Files.TryGetValue(folder + "/" + name, out file);
                    }
                    return file == null ? Results.NotFound() : Results.File(file, new FileExtensionContentTypeProvider().TryGetContentType(name, out var type) ? type : "application/octet-stream");
                });
            }
            return app;
        }

        public static async Task Main(string[] args)
        {
            var url = Environment.GetEnvironmentVariable("NORLETRO_API_URL") ?? DefaultUrl;
            var store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"), url.TrimEnd('/') + "/");
            var app = Create(url, store);
            Console.WriteLine($"[server] listening on {url}");
            await app.RunAsync();
        }

        public static void Log(string text) => Console.WriteLine("[server] " + text);
    }

    /// <summary>Registers handlers by path for GET and POST; all but the anonymous ones need a valid token.</summary>
    public class Routes
    {
        readonly WebApplication app;
        public Store Store { get; }

        public Routes(WebApplication app, Store store)
        {
            this.app = app;
            Store = store;
        }

        public void Add(string path, Func<Call, object> handler, bool anonymous = false)
        {
            app.MapMethods("/" + path.TrimStart('/'), new[] { "GET", "POST", "PUT", "DELETE" }, async context =>
            {
                var text = await new StreamReader(context.Request.Body).ReadToEndAsync();
                object result;
                Call call;
                lock (Store.Gate)
                {
                    var session = Store.SessionOf(context.Request.Headers.Authorization.FirstOrDefault());
                    if (session == null && !anonymous)
                    {
                        context.Response.StatusCode = 401;
                        return;
                    }
                    var token = string.IsNullOrWhiteSpace(text) ? new JObject() : JToken.Parse(text);
                    call = new Call { Body = token as JObject ?? new JObject { ["value"] = token }, Query = context.Request.Query, Session = session };
                    result = handler(call);
                }
                context.Response.StatusCode = call.Status;
                context.Response.ContentType = "application/json";
                await context.Response.WriteAsync(JsonConvert.SerializeObject(result));
            });
        }
    }
}
