/*
 * Evaluates A·(1 + M·e^(−x/Tau)) / (1 + N·e^(−x/Tau)). With the default values this is the
 * standard logistic curve, which is 0.5 at x = 0 and tends to A for large x.
 */
using System;

namespace ELVIVIA
{
  public class LogisticFunction
  {
    public double A = 1.0;
    public double M = 0.0;
    public double N = 1.0;
    public double Tau = 1.0;

    #region LogisticFunction Members

    public double Compute(double x)
    {
      double expTerm = Math.Exp(-x / Tau);
      return A * ((1.0 + M * expTerm) / (1.0 + N * expTerm));
    }

    #endregion
  }
}
