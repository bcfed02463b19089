/*
 * Optional per-call headers, Authorization credential and Content-Type override passed to the HTTP
 * helpers.
 */
using System.Collections.Generic;

namespace ALVOVIA.HttpExtensions
{
    public class HttpClientExtraInfo
    {
        public Dictionary<string,string> Headers { get; set; }
        public AuthenicationHeader Authenication { get; set; }
        public string ContentType { get; set; }
    }
}
