/*
 * Pairs a key string with an integer index.
 */
namespace UserAssist
{
    public struct UserAssistKey
    {
        public string key;
        public int index;
    }
}
