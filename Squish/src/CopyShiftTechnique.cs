using System;
using System.Drawing;
using Experiment_Harness;
using Sharp3D.Math.Core;
using Sharp3D.Math.Geometry2D;
using System.Drawing.Imaging;

namespace Squish
{
    public class CopyShiftTechnique : ShiftTechnique
    {
        /// <summary>
        /// The current frame-radius of the offset.
        /// </summary>
        public float FrameRadius
        {
            get { return mFrameRadius; }
            set
            {
                mFrameRadius = value;
                CreateOffsetDisplay();
            }
        }
        /// <summary>
        /// The distance the shift-area must be away from the border before it will be moved back.
        /// </summary>
        public float FrameMoveMargin
        {
            get { return mFrameMoveMargin; }
            set
            {
                mFrameMoveMargin = value;
            }
        }
        #region Protected fields
        /// <summary>
        /// The default framesize of the offset display
        /// </summary>
        private float mFrameRadius = 35;
        /// <summary>
        /// the distance between the current positio of the shift area and the border of the screen.
        /// </summary>
        private float mFrameMoveMargin = 15;
        /// <summary>
        /// An image containing the graphical representation of the frame, it is equal in innanser, but invisible (will be transparent when displaying) in the outer area.
        /// </summary>
        protected Bitmap mShiftWidgetFrame;
        /// <summary>
        /// An image containing the small piece of the displayimage that is shifted
        /// </summary>
        protected Bitmap mShiftedImage;
        /// <summary>
        /// The center-position of the shiftwidget.
        /// </summary>
        protected Vector2F mShiftWidgetPosition;

        /// <summary>
        /// The center-position of the display-area in the shift-widget.
        /// </summary>
        protected Vector2F mCopyDisplayPosition;
        /// <summary>
        /// The pen used to draw the edge of the offset display
        /// </summary>
        protected Pen mDashedLine;
        /// <summary>
        /// Indicates whether we change the position to handle edgecases when the cursor is at an edge
        /// </summary>
        protected bool mUseEdgeHandling;
        /// <summary>
        /// The adjusted offset to handle edge cases.
        /// </summary>
        protected Vector2F mAdjustedOffset;
        bool mTopRightEdge = false;
        #endregion
        public CopyShiftTechnique()
        {
            CreateOffsetDisplay();
            mDashedLine = new Pen(Color.Black);
            mDashedLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
        }
        ~CopyShiftTechnique()
        {
            mDashedLine.Dispose();
        }
        /// <summary>
        /// Creates the image used to represent the shift-widget.
        /// </summary>
        protected virtual void CreateOffsetDisplay()
        {
            if (mShiftWidgetFrame != null)
                mShiftWidgetFrame.Dispose();
            mShiftWidgetFrame = new Bitmap((int)mFrameRadius * 2, (int)mFrameRadius * 2);
            Graphics g = Graphics.FromImage(mShiftWidgetFrame);
            //clear the surface with the color that is made transparent when displaying
            g.Clear(Color.FromArgb(0xFF, 0x00, 0xFF));
            SolidBrush coloredBrush = new SolidBrush(Color.FromArgb(0x00, 0xFF, 0xFF));
            Pen pen = new Pen(Color.Black);
            g.FillEllipse(coloredBrush, 0, 0, (int)mFrameRadius * 2, (int)mFrameRadius * 2);
            g.DrawEllipse(pen, 0, 0, (int)(mFrameRadius * 2) - 1, (int)(mFrameRadius * 2) - 1);
            pen.Dispose();
            coloredBrush.Dispose();
            g.Dispose();
            if (mShiftedImage != null)
                mShiftedImage.Dispose();
            mShiftedImage = new Bitmap(mShiftWidgetFrame.Width, mShiftWidgetFrame.Height);
        }
        /// <summary>
        /// Draws the Shiftwidget
        /// </summary>
        /// <param name="g"></param>
        public override void Draw(Graphics g, Bitmap img)
        {



            if (mActivated)
            {

                Vector2F ShiftWidgetOrigin = mShiftWidgetPosition;
                //Move to are away from the border if needed
                {
                    Vector2F ShiftWidgetArea = mInputPosition - ShiftWidgetOrigin;
                    if (ShiftWidgetArea.GetLength() > 0)
                    {
                        float MoveDistance = (ShiftWidgetArea.GetLength() - FrameRadius +FrameMoveMargin);
                        if (MoveDistance > 0)
                        {
                            
                            ShiftWidgetArea.Normalize();
                            ShiftWidgetOrigin += MoveDistance * ShiftWidgetArea;
                            mShiftWidgetPosition.X = (int)ShiftWidgetOrigin.X;
                            mShiftWidgetPosition.Y = (int)ShiftWidgetOrigin.Y;
                            
                        }
                    }
                }

                HandleEdges();
               
               

                Graphics destinationGraphics = Graphics.FromImage(img);
                mCursor.Draw(destinationGraphics);

                Rectangle destRect, srcRect;
                ImageAttributes andAttributes;

                andAttributes = new ImageAttributes();
                //transparancy
                Color transparentColor;
                Graphics shiftWidgetDrawingArea = Graphics.FromImage(mShiftedImage);

                shiftWidgetDrawingArea.Clear(Color.Gray);
                //Move back to center of the area
                destRect = new Rectangle((int)(mShiftWidgetPosition.X - mShiftedImage.Width / 2), (int)(mShiftWidgetPosition.Y - mShiftedImage.Height / 2), mShiftedImage.Width, mShiftedImage.Height);
                Point modifiedSrcLeftCorner = new Point(0, 0);
                //normalize coords
                if (destRect.X < 0)
                {
                    destRect.Width += destRect.X;
                    modifiedSrcLeftCorner.X = -destRect.X;
                    destRect.X = 0;
                }
                else if (destRect.X > img.Width)
                {
                    destRect.Width -= destRect.X - img.Width;
                }
                shiftWidgetDrawingArea.DrawImage(img, modifiedSrcLeftCorner.X, modifiedSrcLeftCorner.Y, destRect, GraphicsUnit.Pixel);


                //draw the frame
                srcRect = new Rectangle(0, 0, mShiftWidgetFrame.Width, mShiftWidgetFrame.Height);
                transparentColor = Color.FromArgb(0x00, 0xFF, 0xFF);
                andAttributes.SetColorKey(transparentColor, transparentColor);
                shiftWidgetDrawingArea.DrawImage(mShiftWidgetFrame, srcRect, 0, 0, mShiftWidgetFrame.Width, mShiftWidgetFrame.Height, GraphicsUnit.Pixel, andAttributes);

                //draw the content of the offset-window
                destRect = new Rectangle((int)(mShiftWidgetPosition.X - mShiftedImage.Width / 2 + mAdjustedOffset.X), (int)(mShiftWidgetPosition.Y - mShiftedImage.Height / 2 + mAdjustedOffset.Y), mShiftedImage.Width, mShiftedImage.Height);
                transparentColor = Color.FromArgb(0xFF, 0x00, 0xFF);
                andAttributes.SetColorKey(transparentColor, transparentColor);
                g.DrawImage(mShiftedImage, destRect, 0, 0, mShiftedImage.Width, mShiftedImage.Height, System.Drawing.GraphicsUnit.Pixel, andAttributes);
                AddDirtyRectangle(destRect);
                destinationGraphics.Dispose();
                shiftWidgetDrawingArea.Dispose();
                andAttributes.Dispose();

                //Draw little line indicating the direction
                float DotMarginSize = 10;
                Vector2F lineDirection = mAdjustedOffset;
                if(lineDirection.GetLengthSquared() >0)
                    lineDirection.Normalize();
                else
                    lineDirection.Y = 1;

                Vector2F dotCenterStart = mInputPosition + lineDirection * DotMarginSize ;
                Vector2F dotCenterEnd = mInputPosition + mAdjustedOffset - lineDirection * DotMarginSize;
                Point dotStart = ELVIVIA.Sharp3D.Vector2FToPoint(dotCenterStart);
                Point dotEnd = ELVIVIA.Sharp3D.Vector2FToPoint(dotCenterEnd);
                g.DrawLine(mDashedLine, dotStart.X, dotStart.Y, dotEnd.X, dotEnd.Y);
                AddDirtyRectangle(dotStart, dotEnd);

                AddDirtyRectangle(mCursor.Rectangle);
            }
            if (AdaptDebugVisualization && mDown)
                DrawEscalation(g);
            if (SquishForm.Settings.AllowDragging)
                DrawDragHandle(g);
        }
        protected override void Activate()
        {
            mShiftWidgetPosition = mInputPosition;
            mCopyDisplayPosition = mCursor.Location;
            HandleEdges();
            base.Activate();
        }
        /// <summary>
        /// Indicates whether we change the position to handle edgecases when the cursor is at an edge
        /// </summary>
        public bool UseEdgeHandling
        {
            get { return mUseEdgeHandling; }
            set { mUseEdgeHandling = value; }
        }
        /// <summary>
        /// The offset that is used to compensate for the cursor-position near the border.
        /// </summary>
        public Vector2F AdjustedOffset
        {
            get { return mAdjustedOffset; }
            set { mAdjustedOffset = value; }
        }
        /// <summary>
        /// Modifies the position and adjusts variables in such a way that the cursor is still in a valid area.
        /// </summary>
        protected virtual void HandleEdges()
        {
            Vector2F borderSizes = new Vector2F();
            borderSizes.Set(SquishForm.Settings.DisplaySize.Width - 2 * mFrameRadius, SquishForm.Settings.DisplaySize.Height - 2 * mFrameRadius);

            Vector2F shiftWidgetPosition = mShiftWidgetPosition;
            shiftWidgetPosition.X -= mFrameRadius;
            shiftWidgetPosition.Y -= mFrameRadius;

            Vector2F offsetDisplayPosition = shiftWidgetPosition + mDefaultOffset;

            //create intersection-lines on the wall
            Ray topDownWall = new Ray(new Vector2F(0, -borderSizes.Y), new Vector2F(0, 1));
            Ray bottomUpWall = new Ray(new Vector2F(borderSizes.X, -borderSizes.Y), new Vector2F(0, 1));
            Ray leftRightWall = new Ray(new Vector2F(-borderSizes.X, 0), new Vector2F(1, 0));
            Ray rightLeftWall = new Ray(new Vector2F(2 * borderSizes.X, 0), new Vector2F(-1, 0));
            Ray bottomLeftWall = new Ray(new Vector2F(-borderSizes.X, borderSizes.Y), new Vector2F(1, 0));

            float intersectionParameterRay = 0f;
            if (offsetDisplayPosition.Y < 0)
            {
                //smooth 
                float adjustedRadius = mDefaultOffset.GetLength() * System.Math.Min(1, -offsetDisplayPosition.Y / 20f) * 1.33f;
                Circle fixedDistance = new Circle(shiftWidgetPosition, adjustedRadius);

                if (offsetDisplayPosition.X > adjustedRadius + (mTopRightEdge ? 0 : 20) && fixedDistance.FindIntersections(leftRightWall, ref intersectionParameterRay))
                {
                    mAdjustedOffset = leftRightWall.GetPointOnRay(intersectionParameterRay) - shiftWidgetPosition;
                    mTopRightEdge = true;
                }
                else
                    if (fixedDistance.FindIntersections(rightLeftWall, ref intersectionParameterRay))
                    {
                        mAdjustedOffset = rightLeftWall.GetPointOnRay(intersectionParameterRay) - shiftWidgetPosition;
                        mTopRightEdge = false;
                    }
                offsetDisplayPosition = shiftWidgetPosition + mAdjustedOffset;

                if (offsetDisplayPosition.X < 0 && fixedDistance.FindIntersections(topDownWall, ref intersectionParameterRay))
                {
                    mAdjustedOffset = topDownWall.GetPointOnRay(intersectionParameterRay) - shiftWidgetPosition;

                }
                else if (offsetDisplayPosition.X > borderSizes.X && fixedDistance.FindIntersections(bottomUpWall, ref intersectionParameterRay))
                {
                    mAdjustedOffset = bottomUpWall.GetPointOnRay(intersectionParameterRay) - shiftWidgetPosition;
                }
            }
            else
            {
                float adjustedRadius = mDefaultOffset.GetLength();
                Circle fixedDistance = new Circle(shiftWidgetPosition, adjustedRadius);
                mTopRightEdge = false;
                if (offsetDisplayPosition.X < 0 && fixedDistance.FindIntersections(topDownWall, ref intersectionParameterRay))
                {
                    mAdjustedOffset = topDownWall.GetPointOnRay(intersectionParameterRay) - shiftWidgetPosition;

                }
                else if (offsetDisplayPosition.X > borderSizes.X && fixedDistance.FindIntersections(bottomUpWall, ref intersectionParameterRay))
                {
                    mAdjustedOffset = bottomUpWall.GetPointOnRay(intersectionParameterRay) - shiftWidgetPosition;
                }
                else
                    mAdjustedOffset = mDefaultOffset;
            }


        }



    }
}
