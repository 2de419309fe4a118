/*
 * Holds the body of a parsed response as UTF-8 bytes, together with only the headers that belong
 * to the content. CustomHttpResponse builds it from the same header dictionary it uses for the
 * whole response.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace HttpExecutor.Models.TlsClientModels;

public sealed class CustomHttpContent
{
    #region -------------------------------- Конструкторы --------------------------------

    public CustomHttpContent(string body, Dictionary<string, string[]> headers)
    {
        // A null body becomes an empty array rather than null.
        _bodyBytes = body != null ? Encoding.UTF8.GetBytes(body) : [];

        if (headers == null)
            _contentHeaders = new CustomHttpHeaders(null);
        else
        {
            // Keeps keys starting with "Content-" in any letter case. For example,
            // "content-length" is kept and "Set-Cookie" is dropped.
            var contentHdrs = headers
                .Where(kv => kv.Key.StartsWith("Content-", System.StringComparison.OrdinalIgnoreCase))
                .ToDictionary(kv => kv.Key, kv => kv.Value);

            _contentHeaders = new CustomHttpHeaders(contentHdrs);
        }
    }
    #endregion

    #region -------------------------------- Поля --------------------------------
    private readonly CustomHttpHeaders _contentHeaders;
    private readonly byte[] _bodyBytes;
    #endregion

    #region -------------------------------- Методы --------------------------------
    public CustomHttpHeaders Headers => _contentHeaders;
    /// <summary>
    /// Returns a finished task that holds the stored array itself, not a copy.
    /// </summary>
    public Task<byte[]> ReadAsByteArrayAsync() => Task.FromResult(_bodyBytes);
    #endregion
}
