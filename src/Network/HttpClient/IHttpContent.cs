/*
 * Describes HTTP body content: headers, length, content type, a read mode, and byte-array and
 * stream readers.
 */
using System.Collections.Generic;
using System.IO;

namespace TelneDor.Network.HttpClient
{
    public interface IHttpContent
    {
        ContentReadAction ContentReadAction { get; }

        IDictionary<string, string> Headers { get; }

        long GetContentLength();

        string GetContentType();

        byte[] ReadAsByteArray();

        Stream ReadAsStream();
    }
}
