/*
 * A low-pass filter whose cutoff slides between a low and a high frequency depending on how fast
 * the input changes. Each Apply first passes the input through an inner LowPassFilter and measures
 * the change of that smoothed value. It maps this speed onto a weight from 0 to 1 between
 * VelocityLow and VelocityHigh, then interpolates the cutoff with that weight. With On false the
 * input is returned unchanged, but the speed estimate keeps updating.
 */
using System;

namespace ELVIVIA
{
  public class LowPassDynamicFilter
  {
    long mLastTime;
    public bool On 
    { 
      get 
      { 
        return mOn; 
      } 
      
      // Turning the filter on reseeds it, so stale output is not blended with the current input.
      set 
      { 
        mOn = value; 
        if (mOn)
            Clear();
      } 
    }

    protected bool mFirstTime = true;
    protected double mPrevValue;
    
    private bool mOn = true;

    double mCutoffFrequency = 1.0;
    double mCutoffFrequencyHigh = 10.0;

    double mVelocityLow = 10.0;
    double mVelocityHigh = 100.0;
    LowPassFilter mVelocityFilter;

    double mLastPositionForVelocity;
    double mVelocity;
    
    public LowPassDynamicFilter(double cutoffLow, double cutoffHigh, double velocityLow, double velocityHigh)
    {
      // The cutoff of 6.0 is replaced at once by SetCutoffFrequencyVelocity below.
      mVelocityFilter = new LowPassFilter(6.0);
      mCutoffFrequency = cutoffLow;
      mCutoffFrequencyHigh = cutoffHigh;
      mVelocityLow = velocityLow;
      mVelocityHigh = velocityHigh;
      SetCutoffFrequencyVelocity();
    }
 
    public double CutoffFrequencyLow
    {
      get
      {
        return mCutoffFrequency;
      }
      set
      {
        mCutoffFrequency = value;
        SetCutoffFrequencyVelocity();
      }
    }

    public double CutoffFrequencyHigh
    {
      get
      {
        return mCutoffFrequencyHigh;
      }
      set
      {
        mCutoffFrequencyHigh = value;
        SetCutoffFrequencyVelocity();
      }
    }

    public double VelocityLow
    {
      get
      {
        return mVelocityLow;
      }
      // Only Apply reads the velocity bounds, so nothing needs recomputing here.
      set
      {
        mVelocityLow = value;
      }
    }

    public double VelocityHigh
    {
      get
      {
        return mVelocityHigh;
      }
      set
      {
        mVelocityHigh = value;
      }
    }


    public double Value
    {
      get
      {
        return mPrevValue;
      }
    }

    public double Velocity
    {
      get
      {
        return mVelocity;
      }
    }

    private void SetCutoffFrequencyVelocity()
    {
      // For example, a low cutoff of 1 and a high cutoff of 10 give 1 + 0.15·9 = 2.35 for the
      // inner filter.
      mVelocityFilter.CutoffFrequency = mCutoffFrequency + (0.15 * (mCutoffFrequencyHigh - mCutoffFrequency));
    }

    public float Apply(float newValue) { return (float)Apply((double)newValue); }
    public double Apply(double x)
    {
      if (mFirstTime)
      {
        mPrevValue = x;
        mLastPositionForVelocity = x;
        // The inner filter restarts on this same sample, so the first speed measured is 0.
        mVelocityFilter.Clear();
        mLastTime = System.Environment.TickCount;
        mFirstTime = false;
      }

      double d = System.Environment.TickCount - mLastTime;
      mLastTime = System.Environment.TickCount;

      double filteredX = mVelocityFilter.Apply(x);
      // The speed measure is the absolute change of the smoothed position per second elapsed since
      // the last call (at least one tick).
      mVelocity = Math.Abs((filteredX - mLastPositionForVelocity) * 1000.0 / Math.Max(d, 1.0));
      mLastPositionForVelocity = filteredX;

      // If the LowPassDynamicFilter is off, just return the value.
      if (mOn == false)
      {
        mPrevValue = x;
        return x;
      }
      else
      {
      // For example, with VelocityLow 10, VelocityHigh 100 and a speed of 55, the weight is 0.5.
      // With cutoffs of 1 and 10 this gives a cutoff of 5.5.
      double weight = (mVelocity - mVelocityLow) / (mVelocityHigh - mVelocityLow);
      
      // Clamp the weight between 0 and 1 inclusive.
      weight = Math.Min(Math.Max(weight, 0.0), 1.0);
      double cutoff = mCutoffFrequencyHigh * weight + mCutoffFrequency * (1.0 - weight);

        double delta;
        try
        {
          delta = 1.0 / d;
        }
        catch
        {
          delta = 1.0;
        }
      // 6.2831853 is 2π, so tau is computed as in LowPassFilter, but from this call's interpolated
      // cutoff.
      double tau = 1.0 / (6.2831853 * cutoff);
      mPrevValue = (x + tau / delta * mPrevValue) * (1 / (1 + tau / delta));
      return mPrevValue;
      }
    }

    public void Clear()
    {
      mFirstTime = true;
    }
  }
}
