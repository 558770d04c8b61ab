/*
 * Background colours of the panels that pages are built from.
 */
using System.Drawing;

namespace Mapping
{
    public static class Palette
    {
        public static readonly Color SectionBackground = SystemColors.ControlLight;

        public static readonly Color Footer = SystemColors.ControlLight;

        public static readonly Color ButtonBar = SystemColors.ControlLight;
    }
}
