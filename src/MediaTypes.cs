/*
 * Chooses how GetHttpContent encodes a request body object.
 */
namespace ALVOVIA.HttpExtensions
{
    public enum MediaTypes
    {
        Json,
        MultipartForm,
        FormUrlEncoded,
        Xml
    }
}
