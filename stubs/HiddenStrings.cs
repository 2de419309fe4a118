// Stand-in for the program's hidden-string tables. The real texts are not part of these files;
// every lookup returns a placeholder made from the id ("{id}"), never the real text, so code
// that writes a string and code that reads it back through the same id still agree.
namespace EncodingHelpers
{
    internal static class CharacterMap
    {
        public static string GetString(int id)
        {
            return "{" + id + "}";
        }
    }
}

namespace Resources2
{
    internal static class ResourceLookup
    {
        public static string pAH02liPS(int id)
        {
            return EncodingHelpers.CharacterMap.GetString(id);
        }

        public static string GetString(int id)
        {
            return EncodingHelpers.CharacterMap.GetString(id);
        }
    }
}
