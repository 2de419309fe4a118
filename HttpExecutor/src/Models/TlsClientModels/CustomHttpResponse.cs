/*
 * Turns a ProxyHttpResponseDto into an immutable response object with a status code, protocol
 * version, all headers and a content part.
 */
using System;

namespace HttpExecutor.Models.TlsClientModels;

public sealed class CustomHttpResponse
{
    #region -------------------------------- Конструкторы --------------------------------

    public CustomHttpResponse(ProxyHttpResponseDto dto)
    {
        _statusCode = dto.Status;
        // The reason phrase is always empty.
        _reasonPhrase = string.Empty;
        // The DTO's full header dictionary is passed both here and to the content. The content
        // keeps only the Content- headers.
        _version = ParseVersion(dto.UsedProtocol);
        _headersCollection = new CustomHttpHeaders(dto.Headers);
        _content = new CustomHttpContent(dto.Body, dto.Headers);
    }

    #endregion


    #region -------------------------------- Поля --------------------------------

    private readonly int _statusCode;
    private readonly string _reasonPhrase;
    private readonly Version _version;
    private readonly CustomHttpHeaders _headersCollection;
    private readonly CustomHttpContent _content;
    #endregion


    #region -------------------------------- Свойства --------------------------------

    public int StatusCode => _statusCode;
    public string ReasonPhrase => _reasonPhrase;
    public Version Version => _version;
    public CustomHttpHeaders Headers => _headersCollection;
    public CustomHttpContent Content => _content;
    #endregion


    #region -------------------------------- Вспомогательные функции --------------------------------

    private static Version ParseVersion(string protocol)
    {
        // "HTTP/1.1" gives 1.1 and "HTTP/2.0" gives 2.0. "HTTP/2" fails because Version.TryParse
        // needs a minor part, and like a null or lowercase "http/" value, it falls back to 1.1.
        if (!string.IsNullOrWhiteSpace(protocol) &&
            protocol.StartsWith("HTTP/") &&
            Version.TryParse(protocol.Substring(5), out var v))
            return v;
        return new Version(1, 1);         // дефолт
    }
    #endregion
}
