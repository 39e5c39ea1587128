/*
 * Height data of a terrain, as HeightMapInfoReader builds it from content: a grid of heights
 * spaced unitSize apart.
 */
#region Using Statements
using System;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The heights of a terrain grid and the distance between two grid points.
    /// </summary>
    public class HeightMapInfo
    {
        #region Fields

        float[,] heights;
        float unitSize;

        #endregion

        #region Initialization

        public HeightMapInfo(float[,] heights, float unitSize)
        {
            this.heights = heights;
            this.unitSize = unitSize;
        }

        #endregion
    }
}
