/*
 * Declares a delegate for paint handlers taking a force flag.
 */
using System.Xml.Serialization;

namespace Squish
{
    public delegate void PaintEventHandler(bool force);
}
