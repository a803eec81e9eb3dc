/*
 * Helpers for building trials: fixed Latin squares of order 1 to 4, text and XML output for points
 * and sizes, and in-place shuffles. All shuffles share one Random seeded with 0, so the same
 * sequence of calls gives the same orders on every run.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.IO.Ports;
using System.Xml.Schema;
using Sharp3D.Math.Core;
using System.Windows.Forms;

namespace ELVIVIA
{
  public class GenerateTrials
  {
    /// <summary>
    /// In each square every index appears once in each row and once in each column, so each row can
    /// serve as one counterbalanced order.
    /// </summary>
    public static int[,] LatinSquare1 = 
    {
      {0}
    };
    
    public static int[,] LatinSquare2 =
    {
      {0,1},
      {1,0}
    };

    public static int[,] LatinSquare3 =
    {
      {0,1,2},
      {1,2,0},
      {2,0,1}
    };

    public static int[,] LatinSquare4 =
    {
      {0,1,3,2},
      {1,2,0,3},
      {2,3,1,0},
      {3,0,2,1}
    };

    private static Random Rand = new Random(0);

    /// <summary>
    /// These format as "x,y" or "width,height" using the current culture's number format.
    /// </summary>
    public static string ToString(Point p)
    {
      return p.X + "," + p.Y;
    }

    public static string ToString(Vector2D p)
    {
        return p.X + "," + p.Y;
    }

    public static string ToString(Size p)
    {
      return p.Width + "," + p.Height;
    }

    public static void WriteParam(XmlTextWriter w, String name, int value)
    {
      WriteParam(w, name, value.ToString());
    }
    
    /// <summary>
    /// Writes an empty element called name whose param attribute holds value, for example an
    /// element Size with param "48,48".
    /// </summary>
    public static void WriteParam(XmlTextWriter w, String name, String value)
    {
      w.WriteStartElement(name);
      w.WriteAttributeString("param", value);
      w.WriteEndElement();
    }

    /// <summary>
    /// Swaps each position with a position chosen at random from the whole list. An empty list is
    /// left unchanged.
    /// </summary>
    public static void Shuffle(System.Collections.ArrayList a)
    {
      for (int i = 0; i < a.Count; i++)
      {
        int n = Rand.Next(a.Count);
        object temp = a[n]; a[n] = a[i]; a[i] = temp;
      }
    }

    public static void Shuffle(int[] a)
    {
      for (int i = 0; i < a.Length; i++)
      {
        int n = Rand.Next(a.Length);
        int temp = a[n]; a[n] = a[i]; a[i] = temp;
      }
    }
    
  }
  
}
