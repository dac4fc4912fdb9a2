using Seltalia.MogreUtil.Materials;
using System.Collections.Generic;

namespace Seltalia.MogreUtil.Visual.Chart
{
    /// <summary>
    /// Structure for defining the appearance of each raster line in a ChartBoard. All values are optional and shall be passed 
    /// either via method or value init each, in any order. The chart board will set up the linestyle / materials as requested
    /// by the passed parameters, e.g.:
    /// 
    /// 		rasterDefinition.AddSubStepLine(0.1f, MaterialManager.SolidRed);
    /// 		rasterDefinition.AddSubStepLine(0.025f); // use previous set material (red)
    /// 		rasterDefinition.AddSubStepLine(0.025f); // use previous set material (red)
    /// 		rasterDefinition.AddSubStepLine(0.025f); // use previous set material (red)
    /// 		rasterDefinition.AddSubStepLine(0.1f, MaterialManager.SolidBlack);
    /// 		rasterDefinition.AddSubStepLine(0.025f); // use previous set material (black)
    /// 		rasterDefinition.AddSubStepLine(0.025f); // use previous set material (black)
    /// 		rasterDefinition.AddSubStepLine(0.025f); // use previous set material (black)
    /// 		rasterDefinition.AddSubStepLine(0.025f); // use previous set material (black)
    /// 
    ///		.. or by setting border and zero axis specific definitions. Anyway, a default value must be correct to allow the linestyles 
    /// to be passed in any order. 
    /// </summary>
    public struct ChartBoardVisualRasterDefinition
    {
        /// <summary>
        /// Thickness of a line that is not drawn
        /// </summary>
        private const float INVISIBLE_THICKNESS = 0f;
        
        /// <summary>
        /// The actual list of lines for sub-steps in each direction
        /// </summary>
		internal List<ChartBoardVisualLine> lines;

        /// <summary>
        /// The border lines of the board
        /// </summary>
		internal ChartBoardVisualLine border;

        /// <summary>
        /// Horizontal zero axis line type
        /// </summary>
		internal ChartBoardVisualLine zeroAxis;

        /// <summary>
        /// Inits the raster definition by defining the most important specs
		/// </summary>
		/// <param name="mainStepThickness">Thickness of the border and zero axis, and also for each main step</param>
        /// <param name="defaultMaterial">Default material to use if no material is specified.</param>
        public ChartBoardVisualRasterDefinition(float mainStepThickness, MaterialWrapper defaultMaterial)
        {
            // The border, the zero axis and the first line list entry all start as the same main
            // step line. Since these are value copies, later changes to one leave the others as
            // they are.
            this.border = new ChartBoardVisualLine(mainStepThickness, defaultMaterial);
            this.zeroAxis = this.border;
            this.lines = new List<ChartBoardVisualLine>();
			this.lines.Add(this.border);
        }

        /// <summary>
        /// Adds a sub step line thickness. Every 10th line should also be the main step with different line thickness.
        /// Pass 0f to indicate a hidden step line.
        /// </summary>
        /// <param name="thickness">The thickness.</param>
        public void AddSubStepLine(float thickness)
        {
			// Inherits the material of the last added line; this needs at least one entry, which
			// the constructor provides and Clear removes.
			this.AddSubStepLine(thickness, this.lines[this.lines.Count - 1].material);
        }

        /// <summary>
        /// Adds a sub step line thickness, with specified material. Every 10th line should also be the main step with different line thickness.
        /// Pass 0f to indicate a hidden step line.
        /// </summary>
        /// <param name="thickness">The thickness.</param>
        public void AddSubStepLine(float thickness, MaterialWrapper material)
        {
            this.lines.Add(new ChartBoardVisualLine(thickness, material));
        }

        /// <summary>
        /// Add a range of steps with equal styles. Pass 0f to indicate hidden step lines.
        /// </summary>
        /// <param name="thickness">The thickness.</param>
        /// <param name="amount">The amount.</param>
        public void AddSubStepLineRange(float thickness, int amount)
        {
			for (int i = 0; i < amount; i++)
				this.AddSubStepLine(thickness);
        }

        /// <summary>
        /// Add a range of steps with equal styles and material. Pass 0f to indicate hidden step lines.
        /// </summary>
        /// <param name="thickness">The thickness.</param>
        /// <param name="amount">The amount.</param>
        public void AddSubStepLineRange(float thickness, MaterialWrapper material, int amount)
        {
			for (int i = 0; i < amount; i++)
				this.AddSubStepLine(thickness, material);
        }

        /// <summary>
        /// Add a step line that is left out as a step (dropping off chart visibility at that point). Thus, a step over will hide a main step line.
        /// </summary>
        public void AddStepOver()
        {
            // A zero-thickness line with no material is the marker for a line that is not drawn.
            this.lines.Add(new ChartBoardVisualLine(ChartBoardVisualRasterDefinition.INVISIBLE_THICKNESS, null));
        }

        /// <summary>
        /// Add a range of step overs. A step over will hide a main step line.
        /// </summary>
        /// <param name="amount">The amount.</param>
        public void AddStepOverRange(int amount)
        {
			for (int i = 0; i < amount; i++)
				this.AddStepOver();
        }

		public void AllStepsInvisible()
		{
			this.lines.Clear();
			// Keeps one entry so the line list is never empty after this call.
			this.AddStepOver();
		}

        /// <summary>
        /// Sets the zero axis thickness.
        /// </summary>
        /// <param name="thickness">The thickness.</param>
        public void SetZeroAxis(float thickness)
        {
			// Like AddSubStepLine, this takes the material of the last line and fails if the list
			// is empty.
			this.SetZeroAxis(thickness, this.lines[this.lines.Count - 1].material);
        }

        /// <summary>
        /// Sets the zero axis thickness with specified material.
        /// </summary>
        /// <param name="thickness">The thickness.</param>
        public void SetZeroAxis(float thickness, MaterialWrapper material)
        {
            this.zeroAxis = new ChartBoardVisualLine(thickness, material);
        }

        /// <summary>
        /// Sets the zero axis to be invisible.
        /// </summary>
        public void SetZeroAxisInvisible()
        {
            this.zeroAxis = new ChartBoardVisualLine(0f, null);
        }

        /// <summary>
        /// Sets the border thickness.
        /// </summary>
        /// <param name="thickness">The thickness.</param>
        public void SetBorder(float thickness)
        {
            this.SetBorder(thickness, lines[lines.Count - 1].material);
        }

        /// <summary>
        /// Sets the border thickness with specified material.
        /// </summary>
        /// <param name="thickness">The thickness.</param>
        public void SetBorder(float thickness, MaterialWrapper material)
        {
            this.border = new ChartBoardVisualLine(thickness, material);
        }

        /// <summary>
        /// Sets the border to be invisible.
        /// </summary>
        public void SetBorderInvisible()
        {
            this.border = new ChartBoardVisualLine(0f, null);
        }

        /// <summary>
        /// Clears all previously set status.
        /// </summary>
        public void Clear()
        {
            // After Clear the list is empty, so the setters that take their material from the last
            // line throw until a line is added with an explicit material.
            this.lines.Clear();
            this.border = this.zeroAxis = new ChartBoardVisualLine(0f, null);
        }

        /// <summary>
        /// Gets the sub step thickness.
        /// </summary>
        /// <param name="index">The index. Count of sub step lines - 1</param>
        /// <returns>Thickness at the specified index/position</returns>
        public float GetSubStepThickness(int index)
        {
			// The index must be below the count of added lines; no wrap-around is done here.
			return this.lines[index].thickness;
        }

        /// <summary>
        /// Gets the border thickness.
        /// </summary>
        /// <returns>Thickness of the border</returns>
        public float GetBorderThickness()
        {
            return this.border.thickness;
        }
        
		/// <summary>
        /// Gets the zero axis thickness.
        /// </summary>
        /// <returns>Thickness of the zero axises</returns>
        public float GetZeroAxisThickness()
        {
            return this.zeroAxis.thickness;
        }
    }

    /// <summary>
    /// Describes a single step-line in a chart board, as requested by linestyle specification
    /// </summary>
    internal struct ChartBoardVisualLine
    {
        /// <summary>
        /// The thickness of this line. Zero to omit drawing it.
        /// </summary>
        internal float thickness;
        
        /// <summary>
        /// Material to use for this line
        /// </summary>
        internal MaterialWrapper material;

        /// <summary>
        /// Inits the line with the specified values
        /// </summary>
        /// <param name="thickness">The thickness.</param>
        internal ChartBoardVisualLine(float thickness, MaterialWrapper material)
        {
            this.thickness = thickness;
            this.material = material;
        }
    }
}
