using System.Windows.Forms;

using Sharp3D.Math.Core;

using ELVIVIA;

namespace Squish {
    public class OffsetTechnique : Technique {
        public OffsetTechnique() {
            mCursorOffset = new Vector2F(0.0f, -50.0f); // Offset the cursor by 50 pixels UP
            mShowCursor = true;
        }
    }
}
