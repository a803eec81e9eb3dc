/*
 * A first-order low-pass filter over samples timed by Environment.TickCount. Each Apply blends the
 * new value with the previous output, and the weight comes from the cutoff and the milliseconds
 * since the last call.
 */
using System;

namespace ELVIVIA
{
  public class LowPassFilter
  {
    long mLastTime;
    protected bool mFirstTime = true;
    protected double mCutoffFrequency;
    protected double mTau;
    protected double mPrevValue = 0.0;

    public LowPassFilter(double cutoffFreq)
    {
      CutoffFrequency = cutoffFreq;
    }

    public double Value
    {
      get
      {
        return mPrevValue;
      }
    }

    public float Apply(float newValue) { return (float)Apply((double)newValue); }

    public double Apply(double newValue)
    {
      // The first sample seeds the previous output, so the first result equals the input.
      if (mFirstTime)
      {
        mPrevValue = newValue;
        mFirstTime = false;
        mLastTime = System.Environment.TickCount;
      }

      double d = System.Environment.TickCount - mLastTime;
      mLastTime = System.Environment.TickCount;

      double delta;
      try
      {
        delta = 1.0 / d;
      }
      catch
      {
        delta = 1.0;
      }

      // Because delta is 1/d, tau/delta is tau times the elapsed milliseconds. For example, a
      // cutoff of 1 gives tau≈0.159, and with d=10 that is 1.59, so the output is (x +
      // 1.59·prev)/2.59.
      double value = (newValue + mTau / delta * mPrevValue) * (1 / (1 + mTau / delta));
      mPrevValue = value;
      return value;
    }

    public double CutoffFrequency
    {
      get
      {
        return mCutoffFrequency;
      }
      set
      {
        mCutoffFrequency = value;
        mTau = (float)(1.0 / (2.0 * Math.PI * mCutoffFrequency));
      }
    }

    /// <summary>
    /// The next Apply reseeds the filter from its input.
    /// </summary>
    public void Clear()
    {
      mFirstTime = true;
    }
  }
}
