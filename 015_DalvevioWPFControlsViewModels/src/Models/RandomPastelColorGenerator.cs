using System;
using System.Windows.Media;

namespace Dalvevio.WPF.Controls.Models
{
    /// <summary>
    /// Hands out random light colours for chart lines: each channel is a random value mixed
    /// half and half with white.
    /// </summary>
    public class RandomPastelColorGenerator
    {
        private readonly Random random = new Random();

        public Color GetNext()
        {
            return Color.FromRgb(Pastel(), Pastel(), Pastel());
        }

        private byte Pastel()
        {
            return (byte)((random.Next(256) + 255) / 2);
        }
    }
}
