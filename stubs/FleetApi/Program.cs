// Stands in for the fleet REST API and its login server: an OData service under /api over the data
// file, and the OAuth token endpoint at /connect/token.
// Settings (command line): --data <file> (default sample-data.json beside the program),
// --port <n> (default 5080; 0 picks a free one), --expires-in <seconds> (default 3600).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.OData;
using Microsoft.AspNetCore.OData.Query.Expressions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;

namespace FleetApi
{
    public static class FleetServer
    {
        public static void Main(string[] args)
        {
            var app = Build(args);
            app.StartAsync().GetAwaiter().GetResult();
            Console.WriteLine("Fleet API on " + BaseAddress(app) + "/api, token endpoint " + BaseAddress(app) + "/connect/token");
            app.WaitForShutdownAsync().GetAwaiter().GetResult();
        }

        /// <summary>The address the server listens on, e.g. http://127.0.0.1:5080 (after Start).</summary>
        public static string BaseAddress(WebApplication app) =>
            app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var config = builder.Configuration;
            Store.Load(config["data"] ?? Path.Combine(AppContext.BaseDirectory, "sample-data.json"));
            Tokens.ExpiresIn = int.Parse(config["expires-in"] ?? "3600");
            builder.WebHost.UseUrls("http://127.0.0.1:" + (config["port"] ?? "5080"));
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddControllers().AddApplicationPart(typeof(FleetServer).Assembly).AddOData(o =>
            {
                o.EnableQueryFeatures(null).AddRouteComponents("api", Model(), s => s.AddSingleton<IFilterBinder, CaseInsensitiveFilterBinder>());
                o.TimeZone = TimeZoneInfo.Utc;
            });
            var app = builder.Build();
            app.Use(Authorize);
            app.MapPost("/connect/token", Token);
            Handlers.Map(app);
            app.MapControllers();
            return app;
        }

        /// <summary>API calls need a valid bearer token; its user is kept for the handlers.</summary>
        private static async Task Authorize(HttpContext context, Func<Task> next)
        {
            if (context.Request.Path.StartsWithSegments("/api"))
            {
                var header = context.Request.Headers.Authorization.ToString();
                var user = header.StartsWith("Bearer ") ? Tokens.UserOfAccessToken(header.Substring(7)) : null;
                if (user == null)
                {
                    context.Response.StatusCode = 401;
                    return;
                }
                context.Items["user"] = user.Value;
            }
            await next();
        }

        /// <summary>The password and refresh_token grants; 400 with an OAuth error otherwise.</summary>
        private static async Task<IResult> Token(HttpRequest request)
        {
            var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
            Guid? user = null;
            if (form?["grant_type"].ToString() == "password")
                user = Store.Data.Users.FirstOrDefault(u => string.Equals(u.Username, form["username"].ToString(), StringComparison.OrdinalIgnoreCase) && u.Password == form["password"].ToString())?.Id;
            else if (form?["grant_type"].ToString() == "refresh_token")
                user = Tokens.UserOfRefreshToken(form["refresh_token"].ToString());
            // Any grant_type other than password or refresh_token, or a form that is missing, gets
            // invalid_grant here too, whereas OAuth 2.0 answers an unsupported grant type with
            // unsupported_grant_type.
            if (user == null)
                return Results.Json(new { error = "invalid_grant", error_description = "invalid_username_or_password" }, statusCode: 400);
            return Results.Json(Tokens.Issue(user.Value));
        }

        private static IEdmModel Model()
        {
            var b = new ODataConventionModelBuilder { Namespace = "_" };
            b.EntitySet<User>("Users").EntityType.Collection.Function("self").ReturnsFromEntitySet<User>("Users");
            b.EntitySet<VehicleGroup>("VehicleGroups");
            var vehicle = b.EntitySet<Vehicle>("Vehicles").EntityType;
            vehicle.Action("poll").ReturnsFromEntitySet<Poll>("Polls");
            foreach (var command in new[] { "enable", "disable", "setRecoveryOn", "setRecoveryOff" })
                vehicle.Action(command).ReturnsFromEntitySet<OutputControl>("OutputControls");
            b.EntitySet<OutputStyle>("OutputStyles");
            b.EntitySet<LastKnownPosition>("LastKnownPositions").EntityType.Collection.Action("getMany")
                .ReturnsCollectionFromEntitySet<LastKnownPosition>("LastKnownPositions").CollectionParameter<Guid>("vehicleIds");
            b.EntitySet<Trip>("Trips").EntityType.Action("setLabels").CollectionParameter<int>("ids");
            b.EntitySet<Event>("Events");
            b.EntitySet<Label>("Labels");
            b.EntitySet<Alert>("Alerts");
            b.EntitySet<GeofenceEntryExit>("GeofenceEntryExits");
            b.EntitySet<Notification>("Notifications");
            b.EntitySet<Place>("Places");
            b.EntitySet<PlaceGroup>("PlaceGroups");
            b.EntitySet<CustomTheme>("CustomThemes");
            b.EnableLowerCamelCase();
            // Operations live in namespace "_" (Users/_.self); the types elsewhere, so that
            // "_.poll" is not taken for a cast to the type Poll.
            foreach (var type in b.StructuralTypes)
                type.Namespace = "Fleet";
            return b.GetEdmModel();
        }
    }
}
