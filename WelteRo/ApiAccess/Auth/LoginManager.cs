/*
 * Gets bearer tokens by posting form-encoded password or refresh-token grants to the login
 * address, then keeps them fresh. Login and InitFromTokenResponseJson fetch a token while holding
 * the single-count semaphore, then start a background loop that calls GetCurrentTokenAsync every
 * 10 seconds. GetCurrentTokenAsync refreshes the token once it is within a minute of expiry. Every
 * call to GetTokenByContentString happens with the semaphore held, so callers and the loop never
 * fetch at the same time.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Common;
using Newtonsoft.Json;
using ModernHttpClient;
using System.Net.Http.Headers;
using System.Threading;

namespace WelteRo.ApiAccess.Auth
{
	public class LoginManager
	{
		public static string ErrorGettingTokenString { get; set; } = "Error getting token, http response code";
		public static string ErrorCurrentTokenUnavailableString { get; set; } = "Current token unavailable, login first!";

		private DateTime tokenExpireDate;
		private TokenResponse tokenResponse;

		private HttpClient client;
		private SemaphoreSlim semaphore;

		private bool tokenRefreshTaskStopped;
		private int tokenRefresherNumber;
		private string lastTokenResponseJson;

		/// <summary>
		/// Treats the token as expired one minute early: a token with a 300 second lifetime is
		/// refreshed from about 240 seconds on. The default expiry date also reads as expired.
		/// </summary>
		private bool TokenIsExpired => tokenExpireDate <= DateTime.UtcNow.AddMinutes(1.0);
		private string Url => WelteRoClient.Instance.LoginAddress;

		public LoginManager()
		{
			client = new HttpClient(new NativeMessageHandler { Timeout = TimeSpan.FromSeconds(30) });
			// An initial count of 1 makes this an await-able lock with one holder at a time.
			semaphore = new SemaphoreSlim(1);
			tokenRefreshTaskStopped = true;
		}

		public async Task Login(string userName, string password)
		{
			var contentString = "grant_type=password&response_type=token&username=" + Uri.EscapeDataString(userName) + "&password=" + Uri.EscapeDataString(password) + "&client_id=" + Constants.CLIENT_ID;

			// The token is written under the semaphore, so a refresh in progress cannot overwrite it.
			await semaphore.WaitAsync();
			try
			{
				await GetTokenByContentString(contentString);
			}
			finally
			{
				semaphore.Release();
			}
			// The refresher is started after the lock is released and is not awaited, so Login
			// returns once the token is stored.
			RunTokenRefresherTask();
		}

		public async Task InitFromTokenResponseJson(string tokenResponseJson)
		{
			await semaphore.WaitAsync();
			try
			{
				// The stored JSON gives the refresh token; the refresh that follows replaces
				// tokenResponse and sets a new expiry date.
				tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(tokenResponseJson);
				await this.RefreshToken();
			}
			finally
			{
				semaphore.Release();
			}
			RunTokenRefresherTask();
		}

		public async Task<string> GetCurrentTokenAsync()
		{
			try
			{
				await semaphore.WaitAsync();
				if (tokenResponse != null)
				{
					if (TokenIsExpired)
					{
						System.Console.WriteLine("GetCurrentTokenAsync() token is expired");

						await RefreshToken();
					}

					return tokenResponse.AccessToken;
				}
				else
					throw new Exception(ErrorCurrentTokenUnavailableString);
			}
			finally
			{
				semaphore.Release();
			}

		}

		public async Task<string> GetCurrentTokenResponseJsonAsync()
		{
			// Refreshes the token first if needed, then returns the raw JSON of the last
			// successful response, in the form InitFromTokenResponseJson reads.
			await GetCurrentTokenAsync();
			return lastTokenResponseJson;

		}

		/// <summary>
		/// Called only while the semaphore is held; SemaphoreSlim is not reentrant, so taking it
		/// here would block forever.
		/// </summary>
		private async Task RefreshToken()
		{
			System.Console.WriteLine("RefreshToken()");

			// A missing refresh token is sent as an empty value.
			var contentString = "grant_type=refresh_token&response_type=token&refresh_token=" + Uri.EscapeDataString(tokenResponse.RefreshToken ?? "") + "&client_id=" + Constants.CLIENT_ID;

			await GetTokenByContentString(contentString);
		}



		private Task RunTokenRefresherTask()
		{
			System.Console.WriteLine("RunTokenRefresherTask()");
			this.tokenRefreshTaskStopped = false;
			// A loop started before this one ends at its next check, so only one loop runs.
			var number = Interlocked.Increment(ref this.tokenRefresherNumber);
			return Task.Run(async () =>
			   {
				   while (!this.tokenRefreshTaskStopped && number == this.tokenRefresherNumber)
				   {
					   // The first check comes 10 seconds after the loop starts.
					   await Task.Delay(10000);
					   try
					   {
						   if (!this.tokenRefreshTaskStopped)
							   await this.GetCurrentTokenAsync();
					   }
					   catch
					   {
						   // A failure while the token is still valid leaves the loop running to
						   // retry; a failure once it has expired ends the loop.
						   if (this.TokenIsExpired)
							   this.tokenRefreshTaskStopped = true;
					   }
				   }
			   });
		}

		public void StopTokenRefreshTask()
		{
			// The loop notices this after its current delay; a later Login or
			// InitFromTokenResponseJson starts a new one.
			this.tokenRefreshTaskStopped = true;
		}

		private async Task GetTokenByContentString(string contentString)
		{
			System.Console.WriteLine("Token URL: " + Url);

			var content = new StringContent(contentString);
			content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");

			var response = await client.PostAsync(Url, content);

			var tokenResponseString = await response.Content.ReadAsStringAsync();

			if (!response.IsSuccessStatusCode)
			{
				System.Console.WriteLine("GetTokenByContentString() not successful, response: " + tokenResponseString);

				// Throws before any field is written, so the previous token and JSON stay in
				// place.
				throw new Exception(ErrorGettingTokenString ?? "");
			}

			System.Console.WriteLine("GetTokenByContentString() response received");


			this.lastTokenResponseJson = tokenResponseString;

			this.tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(tokenResponseString);
			// Expiry is counted from when the response arrives: expires_in 3600 gives now plus one
			// hour.
			tokenExpireDate = DateTime.UtcNow.AddSeconds(this.tokenResponse.ExpiresIn);
		}
	}
}
