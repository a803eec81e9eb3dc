/*
 * Draws a zoomed copy of the area around the cursor inside a circular widget that is drawn away
 * from the cursor by the inherited edge-aware offset. Setting ZoomFactor rebuilds the widget
 * bitmaps and the size of the copied source square. Draw first drags the widget centre after the
 * input point and then the copy centre after the cursor, with HandleEdges called between them to
 * recompute mAdjustedOffset. It then scales the source square of img into mShiftedImage, keys out
 * the frame's inner colour and draws the cursor in both places. Last, it blits the widget to g
 * with its outer colour keyed out and joins the real cursor and its magnified copy with a dashed
 * line.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using Sharp3D.Math.Core;

namespace Squish
{
    public class PrecisionShiftTechnique : CopyShiftTechnique
    {
        public PrecisionShiftTechnique()
        { }
        /// <summary>
        /// The factor the shown area will be zoomed in with
        /// </summary>
        public float ZoomFactor
        {
            get
            {
                return mZoomFactor;
            }
            set
            {
                mZoomFactor = value;
                CreateOffsetDisplay();
            }
        }
        /// <summary>
        /// The gain of the CD when the widget is moving around.
        /// </summary>
        public float CDGain
        {
            // The reciprocal is stored, so setting 2 stores 0.5 and reading it back returns 2.
            // Setting 0 stores infinity by float division, and no exception is thrown.
            get { return 1.0f / mCDGain; }
            set { mCDGain = 1.0f / value; }
        }
        #region Protected fields
        /// <summary>
        /// The factor the shown area will be zoomed in with
        /// </summary>
        private float mZoomFactor = 1;
        /// <summary>
        /// Contains the actual size of the area being copied and used to form the ShiftWidgets inner display.
        /// </summary>
        Vector2F mCopyAreaSize = new Vector2F();
        #endregion
        /// <summary>
        /// This method is virtual and is reached from the base constructor. Derived field
        /// initializers run before that call, so mZoomFactor is already 1 and mCopyAreaSize already
        /// exists when the call arrives.
        /// </summary>
        protected override void CreateOffsetDisplay()
        {
            base.CreateOffsetDisplay();
            // The source square is the frame diameter divided by the zoom. With FrameRadius 35 and
            // ZoomFactor 2 it is 35 source pixels, which fill the 70-pixel widget once they are
            // scaled up.
            mCopyAreaSize.X = ((FrameRadius * 2) / ZoomFactor);
            mCopyAreaSize.Y = ((FrameRadius * 2) / ZoomFactor);

        }
        /// <summary>
        /// Draws the Shiftwidget
        /// </summary>
        /// <param name="g"></param>
        public override void Draw(Graphics g, Bitmap img)
        {
            if (mActivated)
            {
                //Move to are away from the border if needed
                Vector2F ShiftWidgetOrigin = mShiftWidgetPosition;

                Vector2F ShiftWidgetArea = (mInputPosition - ShiftWidgetOrigin);
                if (ShiftWidgetArea.GetLength() > 0)
                {
                    // Radius and margin are given in widget pixels, so both are divided by the
                    // zoom. With radius 35, margin 15, zoom 2 and input 20 away, MoveDistance is
                    // 20 - 17.5 + 7.5 = 10. The widget moves 10 toward the input, leaving it 10
                    // from the centre.
                    float MoveDistance = (ShiftWidgetArea.GetLength() - FrameRadius  /ZoomFactor + FrameMoveMargin/ZoomFactor);
                    if (MoveDistance > 0)
                    {


                        ShiftWidgetArea.Normalize();
                        ShiftWidgetOrigin += MoveDistance * ShiftWidgetArea;
                        mShiftWidgetPosition.X = ShiftWidgetOrigin.X;
                        mShiftWidgetPosition.Y = ShiftWidgetOrigin.Y;

                    }
                }

                // Runs after the widget centre has moved, so the offset is recomputed for its new
                // position.
                HandleEdges();

                //Move to are away from the border if needed
                Vector2F CopyDisplayOrigin = mCopyDisplayPosition;
                ShiftWidgetArea = (mCursor.Location - CopyDisplayOrigin);
                if (ShiftWidgetArea.GetLength() > 0)
                {
                    // Here only the radius is divided by the zoom. With radius 35, zoom 2 and
                    // margin 15, the copy centre is dragged once the cursor is more than 2.5
                    // pixels from it.
                    float MoveDistance = (ShiftWidgetArea.GetLength() - FrameRadius/ZoomFactor + FrameMoveMargin);
                    if (MoveDistance > 0)
                    {

                        ShiftWidgetArea.Normalize();
                        CopyDisplayOrigin += MoveDistance * ShiftWidgetArea;
                        mCopyDisplayPosition.X = CopyDisplayOrigin.X;
                        mCopyDisplayPosition.Y = CopyDisplayOrigin.Y;

                    }
                }



                Graphics destinationGraphics = Graphics.FromImage(img);

                Rectangle destRect, srcRect;
                ImageAttributes andAttributes;

                andAttributes = new ImageAttributes();
                //transparancy
                Color transparentColor;
                Graphics shiftWidgetDrawingArea = Graphics.FromImage(mShiftedImage);

                shiftWidgetDrawingArea.Clear(Color.Gray);

                //Move back to center of the area
                srcRect = new Rectangle((int)(mCopyDisplayPosition.X - mCopyAreaSize.X / 2.0),
                                            (int)(mCopyDisplayPosition.Y - mCopyAreaSize.Y / 2.0),
                                            (int)mCopyAreaSize.X + 2,
                                            (int)mCopyAreaSize.Y + 2);
                // This is the sub-pixel phase of the copy position at the zoomed scale. With X =
                // 100.6 and zoom 4 it is 402 % 4 = 2, so the scaled image starts 2 pixels left.
                // (int)ZoomFactor must be at least 1, or the integer modulo throws.
                int xx = (int)(mCopyDisplayPosition.X * ZoomFactor);
                xx = xx % (int)ZoomFactor;
                int yy = (int)(mCopyDisplayPosition.Y * ZoomFactor);
                yy = yy % (int)ZoomFactor;
                // The destination covers the copy square plus the two extra source pixels, scaled
                // by the zoom, so the phase shift never leaves a gap on the right or bottom.
                destRect = new Rectangle(
                    -xx,
                    -yy,
                    (int)((mCopyAreaSize.X + 2) * ZoomFactor),
                    (int)((mCopyAreaSize.Y + 2) * ZoomFactor));

                System.Diagnostics.Debug.WriteLine(String.Format("cursor: {0:.#} CopyDisplay: {1:.#} CopyArea: {2:.#} xx: {3}",mCursor.Location , mCopyDisplayPosition, mCopyAreaSize,xx));


                //normalize coords
                if (srcRect.X < 0)
                {
                    // srcRect.X is still negative in the next two lines, so it is reset to 0 last.
                    // With srcRect.X = -5 and zoom 2, the destination starts at 10 and loses 10
                    // pixels of width, while the source loses 5.
                    destRect.X = (int)(Math.Abs(srcRect.X) *ZoomFactor);

                    srcRect.Width -= Math.Abs(srcRect.X);
                    destRect.Width -= (int)(Math.Abs(srcRect.X) * ZoomFactor);
                    srcRect.X = 0;
                }
                else if (srcRect.X > img.Width)
                {
                    srcRect.Width -= srcRect.X - img.Width;
                }

                // Drawing the source rectangle into the larger destination rectangle is what does
                // the magnification.
                shiftWidgetDrawingArea.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);


                //draw the frame
                destRect = new Rectangle(0, 0, mShiftWidgetFrame.Width, mShiftWidgetFrame.Height);
                // The frame's cyan interior is keyed out so the copied pixels show through its
                // black ring.
                transparentColor = Color.FromArgb(0x00, 0xFF, 0xFF);
                andAttributes.SetColorKey(transparentColor, transparentColor);
                shiftWidgetDrawingArea.DrawImage(mShiftWidgetFrame, destRect, 0, 0, mShiftWidgetFrame.Width, mShiftWidgetFrame.Height, GraphicsUnit.Pixel, andAttributes);


                //draw the cursor

                Vector2F displayCursorPosition = (mCursor.Location - mCopyDisplayPosition) * ZoomFactor;
                // Adding half the zoomed copy square, which equals FrameRadius, turns a
                // centre-relative position into a widget position. A cursor 3 pixels right of the
                // copy centre at zoom 2 with radius 35 lands at x = 41.
                displayCursorPosition = displayCursorPosition + mCopyAreaSize / 2 * ZoomFactor;


                // The magnified cursor goes into the widget, and the real cursor is drawn onto
                // img.
                mCursor.Draw(shiftWidgetDrawingArea, new Point((int)displayCursorPosition.X, (int)displayCursorPosition.Y));
                mCursor.Draw(destinationGraphics);

                //draw the content of the offset-window
{
                    destRect = new Rectangle((int)(mShiftWidgetPosition.X - mShiftedImage.Width / 2 + mAdjustedOffset.X), 
                        (int)(mShiftWidgetPosition.Y - mShiftedImage.Height / 2 + mAdjustedOffset.Y), mShiftedImage.Width, mShiftedImage.Height);
                    // Magenta fills the frame's corners, so keying it out leaves only the circle
                    // on g.
                    transparentColor = Color.FromArgb(0xFF, 0x00, 0xFF);
                    andAttributes.SetColorKey(transparentColor, transparentColor);
                    g.DrawImage(mShiftedImage, destRect, 0, 0, mShiftedImage.Width, mShiftedImage.Height, System.Drawing.GraphicsUnit.Pixel, andAttributes);
                    AddDirtyRectangle(destRect);
                }
                destinationGraphics.Dispose();
                shiftWidgetDrawingArea.Dispose();
                andAttributes.Dispose();
                 Vector2F cursorVector = mCursor.Location;
                  Vector2F displayCursor = mCopyDisplayPosition;
                  Vector2F shiftWidgetPosition = mShiftWidgetPosition;
                //draw offset-path from the cursor
           

                displayCursorPosition = shiftWidgetPosition + mAdjustedOffset + (mCursor.Location - displayCursor) * ZoomFactor;
                // This points from the real cursor to its magnified image at the offset widget.
                // Both ends are pulled in by the cursor radius plus 5 so the dashed line stays
                // clear of both cursors. When the length is zero, no line is drawn.
                Vector2F Dir = displayCursorPosition - cursorVector;
                float CursorRadius = mCursor.Size.Width / 2f;
                if (Dir.GetLengthSquared() > 0)
                {
                    Dir.Normalize();
                    cursorVector += Dir * (CursorRadius + 5);
                    displayCursorPosition -= Dir * (CursorRadius + 5);
                    Point pointA = ELVIVIA.Sharp3D.Vector2FToPoint(cursorVector);
                    Point pointB = ELVIVIA.Sharp3D.Vector2FToPoint(displayCursorPosition);
                    g.DrawLine(mDashedLine, pointA.X, pointA.Y, pointB.X, pointB.Y);
                    AddDirtyRectangle(pointA, pointB);
                }
    
               AddDirtyRectangle(mCursor.Rectangle);
            }

            if (AdaptDebugVisualization)
                DrawEscalation(g);
            if (SquishForm.Settings.AllowDragging)
                DrawDragHandle(g);
        }
    }
}
