/*
 * Shows a bubble that stays where shifting began. While active, each Draw paints the cursor into
 * the backbuffer and copies a frame-sized patch centred on the stored widget position. It then
 * overlays a frame bitmap with one key colour made transparent and draws the result onto the
 * screen so its bottom edge sits at that position. Activate pins the widget position to the input
 * position at that moment, so the bubble does not follow later movement.
 */
using System.Drawing;
using Sharp3D.Math.Core;
using ELVIVIA;

namespace Squish
{
	public class BubbleShiftTechnique : ShiftTechnique
	{
		Point mShiftWidgetPosition;
		/// <summary>
		/// Loaded once for the type from the config folder; its size fixes the size of every
		/// instance's bubble buffer.
		/// </summary>
		protected static Bitmap mShiftWidgetFrame = new Bitmap( SquishForm.mConfigPath + "bubble2.png" );
		protected Bitmap mShiftedImage = new Bitmap( mShiftWidgetFrame.Width,mShiftWidgetFrame.Height );
		
		public BubbleShiftTechnique()
		{
		}
		
		public override void Draw( Graphics g, Bitmap img ) {
			if( mActivated ) {
				Graphics destinationGraphics = Graphics.FromImage( img );
				mCursor.Draw( destinationGraphics );

				// crop pp backbuffer and copy into shift widget backbuffer
				Rectangle r;
				System.Drawing.Imaging.ImageAttributes imgAttributes = new System.Drawing.Imaging.ImageAttributes();	
				Graphics shiftWidgetDrawingArea = Graphics.FromImage( mShiftedImage);
				r = new Rectangle(mShiftWidgetPosition.X - mShiftedImage.Width / 2, 
				                  mShiftWidgetPosition.Y - mShiftedImage.Height / 2,
				                  mShiftedImage.Width, mShiftedImage.Height );
				// The cursor was already drawn into img, so the copied patch includes it.
				shiftWidgetDrawingArea.DrawImage( img, 0, 0, r, GraphicsUnit.Pixel );

				// draw shift widget frame on its backbuffer
				r = new Rectangle( 0, 0, mShiftWidgetFrame.Width, mShiftWidgetFrame.Height );	
				Color tc = Color.FromArgb( 0, 255, 255 );
				imgAttributes.SetColorKey( tc, tc );	
				// Frame pixels of the first key colour are skipped, so the copied patch shows
				// through them.
				shiftWidgetDrawingArea.DrawImage( mShiftWidgetFrame, r, 0, 0, mShiftWidgetFrame.Width, mShiftWidgetFrame.Height,
						GraphicsUnit.Pixel, imgAttributes ); 

				// blit shift widget backbuffer onto screen at shift widget position		
				r = new Rectangle (mShiftWidgetPosition.X - mShiftedImage.Width / 2, 
				                   mShiftWidgetPosition.Y - mShiftedImage.Height, 
				                   mShiftedImage.Width,mShiftedImage.Height );
				tc = Color.FromArgb( 255, 0, 255 );
				imgAttributes.SetColorKey( tc, tc );				
				// Centred horizontally but placed wholly above the widget position, unlike the
				// crop, which is centred on it; pixels of the second key colour stay see-through
				// on screen.
				g.DrawImage( mShiftedImage, r, 0, 0, mShiftedImage.Width, mShiftedImage.Height, 
				            GraphicsUnit.Pixel, imgAttributes ); 
				AddDirtyRectangle( r );
				AddDirtyRectangle( mCursor.Rectangle );
				destinationGraphics.Dispose();
				shiftWidgetDrawingArea.Dispose();
				imgAttributes.Dispose();
			}
			if( SquishForm.Settings.AllowDragging )
				DrawDragHandle( g );
		}
		
		protected override void Activate() {
			SquishForm.Settings.ClearFilters();
			mInputPosition = SquishForm.Settings.InputPosition;
			mShiftWidgetPosition = ELVIVIA.Sharp3D.Vector2FToPoint( mInputPosition );
			mShowCursor = true;
			mActivated = true;
			if( ExperimentForm.Log != null )
				(ExperimentForm.Log as MyLogger).TimeActivated = System.Environment.TickCount;
		}
		
		/// <summary>
		/// Does not call the base DeActivate, so no input-point adaptation runs and mCursorOffset
		/// is left unchanged.
		/// </summary>
		protected override void DeActivate() {
			mActivated = false;
			mShowCursor = false;
		}
	}
}
