/*
 * Formats seconds as zero-padded "MM : SS" with fractions truncated; 125.7 gives min 2 and sec 5,
 * so the result is "02 : 05".
 */
using UnityEngine;

namespace DockStation
{
    public static class GeneralEx
    {
        public static string ToTimeFormat(this float time)
        {
            int min = (int)(time / 60f);
            int sec = (int)(time % 60f);

            // Чтоб не выводить: 0 : 5; а красиво: 00 : 05
            return (min < 10 ? "0" : string.Empty) + min + " : " + (sec < 10 ? "0" : string.Empty) + sec;
        }
    }
}
