/*
 * Builds the grid of a chart board as flat quads, one for each raster line that has a material.
 * Board extents are turned into integer line indices by dividing by the step size. GetLineData
 * maps each index to a zero-axis, border or repeating regular line style. Lines indexed along x
 * and along y lie at slightly different depths and are stretched by half the border thickness so
 * they meet at the corners.
 */
using System;
using System.Collections.Generic;
using Mogre;

namespace Seltalia.MogreUtil.Visual.Chart
{
    public class ChartBoardVisual : ChartMesh
    {
        #region CONSTANTS
        
        /// <summary>
        /// With the chart camera at positive z, the y-indexed lines at -0.1 sit in front of the
        /// x-indexed lines at -0.2, keeping the two sets apart in depth.
        /// </summary>
        private const float HEIGHT_VERTICAL = -0.1f;
        private const float HEIGHT_HORIZONTAL = -0.2f;
        
        #endregion

        #region VARIABLE MEMBERS
		
        private ChartBoardVisualRasterDefinition hRaster;
        private ChartBoardVisualRasterDefinition vRaster;
        private ChartBoard board;
		
        #endregion

        public ChartBoardVisual(ChartBoard board, ChartBoardVisualRasterDefinition horizontalRaster, ChartBoardVisualRasterDefinition verticalRaster)
            : base("ChartBoard")
        {
            this.board = board;
            this.hRaster = horizontalRaster;
            this.vRaster = verticalRaster;
        }
		
        #region MESHMAKING

        protected override List<MeshPtr> MakeMeshes()
        {
            List<MeshPtr> meshes = new List<MeshPtr>();

            //build horizontal planes
            int meshIndex = 0;

            // Example: Min.x = -10, Max.x = 20 and stepWidth = 5 give indices -2 to 4, that is
            // lines at x = -10, -5, ..., 20.
            int minXIndex = (int)System.Math.Round(board.Min.x / board.stepWidth);
            int maxXIndex = (int)System.Math.Round(board.Max.x / board.stepWidth);
            int minYIndex = (int)System.Math.Round(board.Min.y / board.stepHeight);
            int maxYIndex = (int)System.Math.Round(board.Max.y / board.stepHeight);

            ChartBoardVisualLine borderLeft, borderRight, borderTop, borderBottom, currentLine;
            // Border styles are fetched up front because every line of the other direction is
            // extended by half their thickness at both ends.
            GetLineData(minXIndex, minXIndex, maxXIndex, ref hRaster, out borderLeft);
            GetLineData(maxXIndex, minXIndex, maxXIndex, ref hRaster, out borderRight);
            GetLineData(minYIndex, minYIndex, maxYIndex, ref vRaster, out borderTop);
            GetLineData(maxYIndex, minYIndex, maxYIndex, ref vRaster, out borderBottom);

            for (int horLineIdx = minXIndex; horLineIdx <= maxXIndex; ++horLineIdx)
            {
                GetLineData(horLineIdx, minXIndex, maxXIndex, ref hRaster, out currentLine);

                // Styles without a material, including the default returned for an empty line
                // list, produce no quad and consume no mesh index.
                if (currentLine.material != null)
                {
                    float x = horLineIdx * board.stepWidth;
                    MeshPtr hPlane = CreatePlane(new Vector2(x - 0.5f * currentLine.thickness, board.Min.y - 0.5f * borderTop.thickness),
                        new Vector2(x + 0.5f * currentLine.thickness, board.Max.y + 0.5f * borderBottom.thickness),
                        currentLine.material,
                        HEIGHT_HORIZONTAL,
                        meshIndex++);
                    // CreatePlane returns null on failure, and that line is then simply left out.
                    if(hPlane != null)
                        meshes.Add(hPlane);
                }
            }
            
            for (int verLineIdx = minYIndex; verLineIdx <= maxYIndex; ++verLineIdx)
            {
                GetLineData(verLineIdx, minYIndex, maxYIndex, ref vRaster, out currentLine);

                if ( currentLine.material != null)
                {
                    float y = verLineIdx * board.stepHeight;
                    MeshPtr vStep = CreatePlane(new Vector2(board.Min.x - 0.5f * borderLeft.thickness, y - 0.5f * currentLine.thickness),
                        new Vector2(board.Max.x + 0.5f * borderRight.thickness, y + 0.5f * currentLine.thickness),
                        currentLine.material,
                        HEIGHT_VERTICAL,
                        meshIndex++);
                    if(vStep != null)
                        meshes.Add(vStep);
                }
            }

            return meshes;
        }

        private static void GetLineData(int index, int startIndex, int endIndex, ref ChartBoardVisualRasterDefinition raster, out ChartBoardVisualLine lineData)
        {
            // The zero axis takes precedence over the border when index 0 is also the first or
            // last index.
            if (index == 0)
                lineData = raster.zeroAxis;
            else if (index == startIndex || index == endIndex)
                lineData = raster.border;
            else if (raster.lines.Count == 0)
                lineData = default(ChartBoardVisualLine);
            else
                lineData = raster.lines[(index * System.Math.Sign(index)) % raster.lines.Count];
        }
		
        #endregion

        #region BOUNDS
		
        public override float GetMaximumOverlap()
        {
            // Only border and zero-axis thicknesses count, taken as half widths, which is how far
            // those lines reach past their centre lines.
            return 0.5f * System.Math.Max(this.hRaster.border.thickness,
                System.Math.Max(this.vRaster.border.thickness,
                System.Math.Max(this.hRaster.zeroAxis.thickness, this.vRaster.zeroAxis.thickness)));
        }
		
        #endregion
    }
}
