/*
 * Declares a class with only an empty parameterless constructor.
 */
using System.Windows.Forms;

using Sharp3D.Math.Core;

namespace Squish
{
    class SquishDisplay
    {

        public SquishDisplay()
        {
        }
    }
}
