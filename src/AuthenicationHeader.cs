/*
 * Carries the credential that the HTTP helpers write to the Authorization header: either a ready
 * token sent as Bearer (or as Basic when isBearer is false), or a Basic credential built from a
 * user ID and password.
 */
using System;
using System.Text;

namespace ALVOVIA.HttpExtensions
{
    /// <summary>
    /// Used to send the authentication token to the HttpClient instance
    /// 
    /// class is passed to the HttpClientExtension method  extraInof.Authication
    /// </summary>
    public class AuthenicationHeader
    {
        public AuthenicationHeader(string token, bool isBearer = true)
        {
            Token = token;
            IsBearer = isBearer;
        }

        public AuthenicationHeader(string basicUserID,string basicPassword)
        {
            IsBearer= false;
            // The pair is joined as "user:password", UTF-8-encoded and Base64-encoded; for example
            // "a" and "b" give "a:b", which becomes "YTpi".
            byte[] byteArr = System.Text.Encoding.UTF8.GetBytes(basicUserID+":"+basicPassword);
            Token= Convert.ToBase64String(byteArr);

        }
        /// <summary>
        /// Aothenication Token that is sent to the Client factory. When isBearer is false,
        /// the token is sent with the Basic scheme
        /// </summary>
        public string Token { get; private set; }
        public bool IsBearer { get; private set; }
    }
}
