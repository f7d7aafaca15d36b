/*
 * Maps a token endpoint's JSON body onto properties through Newtonsoft.Json name attributes;
 * ExpiresIn is a lifetime in seconds.
 */
using Newtonsoft.Json;

namespace WelteRo.ApiAccess.Auth
{
	public class TokenResponse
	{
		[JsonProperty(PropertyName = "access_token")]
		public string AccessToken { get; set; }
		[JsonProperty(PropertyName = "expires_in")]
		public int ExpiresIn { get; set; }
		[JsonProperty(PropertyName = "refresh_token")]
		public string RefreshToken { get; set; }
	}


}
