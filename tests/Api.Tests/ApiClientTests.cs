/*
 * Starts the fleet API server in this process over a JSON file built by the fixture. The file
 * holds one user, two vehicle groups and 205 vehicles in the first group. The fixture then points
 * the shared client singleton at the server. All tests in the class share one server through
 * IClassFixture. Because the singleton keeps its session between tests, each test logs in itself,
 * and the token-lifetime test restores the static it changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Common;
using FleetApi;
using Microsoft.AspNetCore.Builder;
using WelteRo.ApiAccess;
using WelteRo.ApiAccess.Auth;
using Xunit;
using Models = WelteRo.Models;

namespace Api.Tests
{
	/// <summary>Starts the API stand-in on a free loopback port over data made here, and points the
	/// client at it through the Constants address fields.</summary>
	public sealed class ServerFixture : IDisposable
	{
		/// <summary>
		/// Every generated vehicle belongs to this group. Tests filter on its id to reach exactly
		/// VehicleCount rows.
		/// </summary>
		public static readonly Guid Group = new Guid("0b000000-0000-4000-8000-000000000001");
		/// <summary>
		/// Both the data loop and the assertions use this count. Changing it also changes the
		/// expected last description, now "Vehicle 204".
		/// </summary>
		public const int VehicleCount = 205;
		private readonly WebApplication app;
		/// <summary>
		/// A fresh file name per fixture, so two runs never share a data file. Dispose deletes it.
		/// </summary>
		private readonly string dataPath = Path.Combine(Path.GetTempPath(), "api-tests-" + Guid.NewGuid() + ".json");

		public ServerFixture()
		{
			// The second group, "Empty", holds no vehicles.
			var data = new Data
			{
				Users = { new User { Id = Guid.NewGuid(), Username = "anna", Password = "s3cret", Description = "Anna", UserGroup = new UserGroup { Id = Guid.NewGuid() } } },
				VehicleGroups = { new VehicleGroup { Id = Group, Description = "Fleet" }, new VehicleGroup { Id = Guid.NewGuid(), Description = "Empty" } },
			};
			for (int i = 0; i < VehicleCount; i++)
				data.Vehicles.Add(new Vehicle { Id = Guid.NewGuid(), Description = $"Vehicle {i:000}", Registration = $"REG {i}", VehicleGroupIds = { Group } });
			// Written with the server's own Store.Json options so the file reads back in the shape
			// the server expects.
			File.WriteAllText(dataPath, JsonSerializer.Serialize(data, Store.Json));
			// Port 0 lets the OS choose a free port. BaseAddress reads the actual address once the
			// app has started.
			app = FleetServer.Build(new[] { "--data", dataPath, "--port", "0" });
			app.StartAsync().GetAwaiter().GetResult();
			Address = FleetServer.BaseAddress(app);
			// The Constants fields are set before the client's addresses are copied from them.
			// BadCredentialsAreRefused also reads LIVE_API_ADDRESS directly.
			Constants.LIVE_API_ADDRESS = Address + "/api";
			Constants.LIVE_LOGIN_ADDRESS = Address + "/connect/token";
			WelteRoClient.Instance.ApiAddress = Constants.LIVE_API_ADDRESS;
			WelteRoClient.Instance.LoginAddress = Constants.LIVE_LOGIN_ADDRESS;
		}

		public string Address { get; }

		public void Dispose()
		{
			// Logs the shared client out before the server stops.
			WelteRoClient.Instance.Logout();
			app.StopAsync().GetAwaiter().GetResult();
			File.Delete(dataPath);
		}
	}

	public class ApiClientTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		/// <summary>
		/// The same singleton is used by every test and by the fixture.
		/// </summary>
		private WelteRoClient Client => WelteRoClient.Instance;

		public ApiClientTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public async Task LoginGivesTheUsersSession()
		{
			await Client.Login("anna", "s3cret");

			var self = await Client.GetSingle<Models.User>("Users/_.self?$select=id,description,username&$expand=settings");
			Assert.Equal("Anna", self.Description);
			Assert.Equal("anna", self.Username);
			// The token response must carry a refresh token, the one the expiry test later relies
			// on.
			Assert.Contains("refresh_token", await Client.GetCurrentTokenResponseJson());
		}

		[Fact]
		public async Task ListCallReadsTheValueArray()
		{
			await Client.Login("anna", "s3cret");

			// In the group, the descriptions containing "20" are Vehicle 020, 120 and 200 to 204.
			// Sorted descending and cut to three, that leaves 204, 203, 202.
			var vehicles = await Client.GetList<Models.Vehicle>($"Vehicles?$select=id,description&$orderby=description desc&$filter=vehicleGroups/any(x: x/id eq {ServerFixture.Group}) and contains(description, '20')&$top=3");
			Assert.Equal(new[] { "Vehicle 204", "Vehicle 203", "Vehicle 202" }, vehicles.Select(v => v.Description));
			// With no match the call gives an empty list; it does not throw and does not return
			// null.
			Assert.Empty(await Client.GetList<Models.VehicleGroup>("VehicleGroups?$filter=contains(description, 'None')"));
		}

		[Fact]
		public async Task PagingFetchesEveryRowOnce()
		{
			await Client.Login("anna", "s3cret");

			var vehicles = await Client.GetListViaPaging<Models.Vehicle>("Vehicles?$orderby=description");
			// The distinct id count equals VehicleCount only if no row is fetched twice and none
			// is missed across pages.
			Assert.Equal(ServerFixture.VehicleCount, vehicles.Select(v => v.Id).Distinct().Count());
			Assert.Equal("Vehicle 000", vehicles.First().Description);
			Assert.Equal("Vehicle 204", vehicles.Last().Description);
		}

		[Fact]
		public async Task CountOnlyReadsTheODataCount()
		{
			await Client.Login("anna", "s3cret");

			// $top=0 with $count=true returns no rows, only the count: 205 for the group, and 0
			// for "Truck", which no generated description contains.
			Assert.Equal(ServerFixture.VehicleCount, await Client.GetCountOnly($"Vehicles?$top=0&$count=true&$filter=vehicleGroups/any(x: x/id eq {ServerFixture.Group})"));
			Assert.Equal(0, await Client.GetCountOnly("Vehicles?$top=0&$count=true&$filter=contains(description, 'Truck')"));
		}

		[Fact]
		public async Task ExpiredTokenIsRefreshedBeforeTheCall()
		{
			// The client counts a token as expired one minute early, so one lasting 60 s is
			// already due when the next call starts.
			Tokens.ExpiresIn = 60;
			try
			{
				// RefreshGrants is static and counts across tests, so the test compares against a
				// snapshot, not zero.
				var refreshes = Tokens.RefreshGrants;
				await Client.Login("anna", "s3cret");

				Assert.Single(await Client.GetList<Models.VehicleGroup>($"VehicleGroups?$filter=id eq {ServerFixture.Group}"));
				Assert.True(Tokens.RefreshGrants > refreshes);
			}
			finally
			{
				// Restores the default lifetime even if an assertion fails, so later logins are
				// not refreshed on every call.
				Tokens.ExpiresIn = 3600;
			}
		}

		[Fact]
		public async Task APostedTextGoesUnderItsParameterName()
		{
			await Client.Login("anna", "s3cret");

			// The text is posted under the parameter name "feedback", and the response is read
			// back as a JObject with the text under that same key.
			var echoed = await Client.PostGetSingle<string, Newtonsoft.Json.Linq.JObject>("UserFeedbacks", "The map stays grey", "feedback");
			Assert.Equal("The map stays grey", (string)echoed["feedback"]);
		}

		[Fact]
		public async Task BadCredentialsAreRefused()
		{
			// A wrong password surfaces as a plain Exception carrying LoginManager's fixed
			// message.
			var error = await Assert.ThrowsAsync<Exception>(() => Client.Login("anna", "wrong"));
			Assert.Equal(LoginManager.ErrorGettingTokenString, error.Message);

			// A request with no bearer token is answered 401, so the API does not serve data
			// without a login.
			using (var http = new HttpClient())
				Assert.Equal(HttpStatusCode.Unauthorized, (await http.GetAsync(Constants.LIVE_API_ADDRESS + "/Vehicles")).StatusCode);
		}
	}
}
