/*
 * Wraps a header dictionary whose values are string arrays and exposes it as an enumerable of name
 * and value-sequence pairs.
 */
using System.Collections.Generic;
using System.Linq;

namespace HttpExecutor.Models.TlsClientModels;

public sealed class CustomHttpHeaders : IEnumerable<KeyValuePair<string, IEnumerable<string>>>
{
    #region -------------------------------- Конструкторы --------------------------------

    public CustomHttpHeaders(Dictionary<string, string[]> headers)
    {
        // A null dictionary becomes an empty one, so Count and enumeration work without checks.
        _headers = headers ?? new Dictionary<string, string[]>();
    }
    #endregion

    #region -------------------------------- Поля --------------------------------

    private readonly Dictionary<string, string[]> _headers;
    #endregion

    #region -------------------------------- Методы --------------------------------

    public int Count() => _headers.Count;

    /// <summary>
    /// Each string[] is exposed as IEnumerable&lt;string&gt;, and pairs come out in the
    /// dictionary's own order.
    /// </summary>
    public IEnumerator<KeyValuePair<string, IEnumerable<string>>> GetEnumerator() =>
        _headers.Select(kv => new KeyValuePair<string, IEnumerable<string>>(kv.Key, kv.Value)).GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    #endregion
}
