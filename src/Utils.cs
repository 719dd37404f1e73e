using System.IO;
using System.Text;
using UnityEngine;

public static class Utils
{
    public static MemoryStream ToMemoryStream(this string text)
    {
        return new MemoryStream(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// Eases progress over 0..1: slow at both ends and fastest in the middle; 0 gives 0 and 1 gives 1.
    /// </summary>
    public static float AcceleratedSlowDown(float progress)
    {
        return progress * progress * (3f - 2f * progress);
    }
}
