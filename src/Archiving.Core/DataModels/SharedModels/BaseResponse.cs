/*
 * Envelope for service results. The data constructor marks the response 200 OK; the other
 * constructor records a status and message and leaves Data at its default.
 */
using System.Net;

namespace Archiving.Core.DataModels.SharedModels
{
    public class BaseResponse<T>
    {
        public BaseResponse(T data)
        {
            Data = data;
            StatusCode = HttpStatusCode.OK;
        }

        public BaseResponse(HttpStatusCode statusCode, string message)
        {
            StatusCode = statusCode;
            Message = message;
        }

        public T Data { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
    }
}
