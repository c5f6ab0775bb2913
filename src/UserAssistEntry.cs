/*
 * Decodes one UserAssist registry value into its readable name, session, run count and last-run
 * time.
 */
using System;

namespace UserAssist
{
    /// <summary>
    ///     One UserAssist value: its ROT13 name decoded and its data read
    /// </summary>
    public class UserAssistEntry
    {
        public UserAssistKey key;
        public string name;
        public int session;
        /// <summary>
        /// Null when the data is not 72 bytes, which the list shows as an empty cell.
        /// </summary>
        public int? count;
        public DateTime? last;
        public DateTime? lastutc;

        public UserAssistEntry(UserAssistKey key, string encodedName, byte[] data)
        {
            this.key = key;
            var chars = encodedName.ToCharArray();
            // Rotates each ASCII letter by 13 within its case and leaves all other characters
            // alone, so "Nop-Mn 9!" becomes "Abc-Za 9!".
            for (var n = 0; n < chars.Length; n++)
            {
                if (chars[n] >= 'a' && chars[n] <= 'z')
                    chars[n] = (char) ('a' + (chars[n] - 'a' + 13) % 26);
                else if (chars[n] >= 'A' && chars[n] <= 'Z')
                    chars[n] = (char) ('A' + (chars[n] - 'A' + 13) % 26);
            }
            name = new string(chars);
            // Data shorter than 4 bytes leaves session at 0.
            if (data.Length >= 4)
                session = BitConverter.ToInt32(data, 0);
            // Windows 7 and later store 72 bytes a value
            if (data.Length != 72)
                return;
            count = BitConverter.ToInt32(data, 4);
            var time = BitConverter.ToInt64(data, 60);
            // A zero FILETIME means no recorded run, leaving both times null so the list shows
            // empty cells.
            if (time != 0)
            {
                lastutc = DateTime.FromFileTimeUtc(time);
                last = lastutc.Value.ToLocalTime();
            }
        }
    }
}
