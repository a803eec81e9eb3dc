using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ELVIVIA
{
    /// <summary>
    /// This is a target that uses bitmaps instead of drawing our own images.
    /// </summary>
    public class ImageTarget : Target
    {
        private Dictionary<TargetState, Bitmap> mImages = new Dictionary<TargetState, Bitmap>();

        /// <summary>
        /// ImageTarget constructor.
        /// </summary>
        public ImageTarget()
        {
            mImages[TargetState.Up] = null;
            mImages[TargetState.Down] = null;
            mImages[TargetState.Disabled] = null;
            mImages[TargetState.Over] = null;
        }

        /// <summary>
        /// A more elaborate constructor.
        /// </summary>
        /// <param name="location">The initial location of this target (width/heigt comes from bitmaps).</param>
        /// <param name="name">The name of this target.</param>
        /// <param name="path">Extra string to prefix to name, typically a path.</param>
        public ImageTarget( Point location, string name, string path ) : base( )
        {
            SetBitmap(name, path);
            Location = location;
        }

        public void SetBitmap( string name, string path )
        {
        try
        {
            mImages[TargetState.Up] = new Bitmap( path + name + ".png" );
            mImages[TargetState.Down] = new Bitmap( path + name + "_down.png" );
            mImages[TargetState.Disabled] = new Bitmap( path + name + "_disabled.png" );
            mImages[TargetState.Over] = new Bitmap( path + name + "_over.png" );
            mRect.Size = mImages[TargetState.Up].Size;
        }
        catch (Exception e)
        {
        MessageBox.Show( string.Format("Couldn't load target images ({0}.png, {0}_down.png, {0}_over.png, {0}_disabled.png): {1}",name,e.Message) );
        }
    }
            

        /// <summary>
        /// Draws the bitmap for this target in the graphics object. This method should only be called from the target collection.
        /// </summary>
        /// <param name="g"></param>
        public override void Draw( Graphics g )
        {
            if( mVisible )
            {
                Bitmap i;
                mImages.TryGetValue( mState, out i );
                if( i != null )
                {
                    // the transparency color to filter
                    Color transparentColor = Color.FromArgb( 255, 0, 255 );

                    System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();

                    imageAttributes.SetColorKey( transparentColor, transparentColor );
                    g.DrawImage( i, mRect, 0, 0, mRect.Width, mRect.Height, GraphicsUnit.Pixel, imageAttributes);
                    imageAttributes.Dispose();
                }
            }
        }
    }
}
