/*
 * Carries a proxied response as plain settable properties. CustomHttpResponse reads only Headers,
 * Body, Status and UsedProtocol.
 */
using System.Collections.Generic;

namespace HttpExecutor.Models.TlsClientModels;

public sealed class ProxyHttpResponseDto
{
    #region -------------------------------- Свойства --------------------------------

    public Dictionary<string, string[]> Headers { get; set; }
    public Dictionary<string, string> Cookies { get; set; }
    public string Id { get; set; }
    public string Body { get; set; }
    public string SessionId { get; set; }
    public string Target { get; set; }
    public string UsedProtocol { get; set; }
    public int Status { get; set; }
    #endregion
}
