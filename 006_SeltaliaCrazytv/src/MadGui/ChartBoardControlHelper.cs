using System;
using System.Collections.Generic;
using System.Linq;
using Mogre;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.MogreUtil.Visual.Chart;
using Seltalia.Util.Data;
using Miyagi.Collections;
using Seltalia.MogreUtil.Materials;
using Seltalia.MogreUtil;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Helps with setting up the design of a graph using ChartBoard and ChartBoardVisual
    /// </summary>
    public class ChartBoardControlHelper
    {
        private const float STD_TEXT_OFFSET = 6f;
        private const string TEXTURE_APPENDIX = "_snapshot";
        private const string MATERIAL_APPENDIX = "_material";

        private ChartBoardVisual boardVisual;

        private ChartBoard board;
        private ChartBoardVisualRasterDefinition hRaster;
        private ChartBoardVisualRasterDefinition vRaster;
        private MaterialWrapper stdMaterial;
        private float stdThickness;
        private int hSubStepCount;
        private int vSubStepCount;
        private bool backTextureInRam;

        private Vector2 textOffset;
        private TextScheme textScheme;
        /// <summary>
        /// The text scheme which will be used for the captions - it gets reassigned when applying the GUI theme
        /// </summary>
        public TextScheme TextScheme
        {
            get
            {
                return textScheme;
            }
            set
            {
                textScheme = value;
            }
        }
        private string name;
        private BaseTexturedControl chartControl;

        private Func<int, string> writeHorizontalAxisCaption, writeVerticalAxisCaption;
        private List<ChartMesh> charts = new List<ChartMesh>();
        private List<int> hStepCaption = new List<int>();
        private List<int> vStepCaption = new List<int>();

        #region Constructors & Variables

        /// <summary>
        /// Sets up a new helper which saves and sets the offset between the captions and the actual
        /// chart and which contains the last generated chart as a member variable, so it will be
        /// automatically destroyed when the next control is generated
        /// </summary>
        public ChartBoardControlHelper(string name, ChartBoard board, float rasterLineThickness, MaterialWrapper rasterLineMaterial,
            Func<int, string> writeHorizontalAxisCaption, Func<int, string> writeVerticalAxisCaption)
            : this(name, board, rasterLineThickness, rasterLineMaterial, writeHorizontalAxisCaption, writeVerticalAxisCaption,
                true, true, true)
        { }
        public ChartBoardControlHelper(string name, ChartBoard board, float rasterLineThickness, MaterialWrapper rasterLineMaterial,
            Func<int, string> writeHorizontalAxisCaption, Func<int, string> writeVerticalAxisCaption, bool backTextureInRam)
            : this(name, board, rasterLineThickness, rasterLineMaterial, writeHorizontalAxisCaption, writeVerticalAxisCaption,
                true, true, backTextureInRam)
        { }
        public ChartBoardControlHelper(string name, ChartBoard board, float rasterLineThickness, MaterialWrapper rasterLineMaterial,
            Func<int, string> writeHorizontalAxisCaption, Func<int, string> writeVerticalAxisCaption,
            bool mainHorizontalWithoutCaption, bool mainVerticalWithoutCaption)
            : this(name, board, rasterLineThickness, rasterLineMaterial, writeHorizontalAxisCaption, writeVerticalAxisCaption,
                mainHorizontalWithoutCaption, mainVerticalWithoutCaption, true)
        { }
        public ChartBoardControlHelper(string name, ChartBoard board, float rasterLineThickness, MaterialWrapper rasterLineMaterial,
            Func<int, string> writeHorizontalAxisCaption, Func<int, string> writeVerticalAxisCaption,
            bool mainHorizontalWithoutCaption, bool mainVerticalWithoutCaption, bool backTextureInRam)
        {
            this.name = name;
            this.board = board;
            stdMaterial = rasterLineMaterial;
            stdThickness = rasterLineThickness;
            this.backTextureInRam = backTextureInRam;

            hRaster = new ChartBoardVisualRasterDefinition(rasterLineThickness, rasterLineMaterial);
            vRaster = new ChartBoardVisualRasterDefinition(rasterLineThickness, rasterLineMaterial);

            // Caption indices are taken modulo the sub-step count, so index 0 marks the main step.
            // Each flag adds index 0 to the caption list before the counter moves past it.
            if (mainHorizontalWithoutCaption)
            {
                hStepCaption.Add(hSubStepCount);
            }
            if (mainVerticalWithoutCaption)
            {
                vStepCaption.Add(vSubStepCount);
            }

            // The main step takes up slot 0, so sub steps added later get indices 1, 2 and on.
            // Both counters start at 1 even when the main step has no caption, so GetControl never
            // takes a modulo of zero.
            hSubStepCount++;
            vSubStepCount++;

            textOffset = new Vector2(STD_TEXT_OFFSET);
            // The scheme has to be registered with the GUI manager under this name before any
            // helper is built. The TextScheme setter can swap it out later.
            textScheme = GuiManager.Singleton.TextSchemes["smallWhiteFont"];

            this.writeHorizontalAxisCaption = writeHorizontalAxisCaption;
            this.writeVerticalAxisCaption = writeVerticalAxisCaption;

            // The subscription holds this helper alive until Dispose unhooks it. After a device
            // loss the snapshot texture is rebuilt through RefreshChartTexture.
            ClientMain.App.Scene.DeviceRestored += Scene_DeviceRestored;
        }

        /// <summary>
        /// RefreshChartTexture writes to chartControl, so a device restore that comes before the
        /// first GetControl would hit a null control.
        /// </summary>
        private void Scene_DeviceRestored()
        {
            if (chartControl != null)
            {
                RefreshChartTexture();
            }
        }
        #endregion

        #region Raster Stuff

        /// <summary>
        /// Clears all horizontal lines (including main lines)
        /// </summary>
        public void ClearHorizontal()
        {
            hRaster.Clear();
            hStepCaption.Clear();
            // After a clear the counter is 0, and the modulo in GetControl would divide by zero.
            // At least one sub step has to be added again before the next GetControl.
            hSubStepCount = 0;
        }

        /// <summary>
        /// Adds horizontal sub step, which isn't visible
        /// </summary>
        /// <param name="hasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        public void AddHorizontalInvisibleSubStep(bool hasCaption)
        {
            AddHorizontalSubStep(hasCaption, 0f, null);
        }
        /// <summary>
        /// Adds a horizontal invisible sub steps between two main steps and order to set an easy to see border, but with standard data
        /// </summary>
        /// <param name="hasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        public void AddHorizontalSubStep(bool hasCaption)
        {
            AddHorizontalSubStep(hasCaption, stdThickness, stdMaterial);
        }
        /// <summary>
        /// Adds a horizontal invisible sub steps between two main steps and order to set an easy to see border, but with standard material and static material ID
        /// </summary>
        /// <param name="hasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        /// <param name="thickness">The thickness of the border</param>
        public void AddHorizontalSubStep(bool hasCaption, float thickness)
        {
            AddHorizontalSubStep(hasCaption, thickness, stdMaterial);
        }
        /// <summary>
        /// Adds a horizontal invisible sub steps between two main steps and order to set an easy to see border
        /// </summary>
        /// <param name="hasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        /// <param name="thickness">The thickness of the border</param>
        /// <param name="material">The material to be used</param>
        public void AddHorizontalSubStep(bool hasCaption, float thickness, MaterialWrapper material)
        {
            hRaster.AddSubStepLine(thickness, material);
            if (hasCaption)
            {
                // The caption index is the position of this line inside one main step. For
                // example, with a main step and four sub steps, index 2 gets a caption at steps 2,
                // 7, 12 and so on.
                hStepCaption.Add(hSubStepCount);
            }
            hSubStepCount++;
        }

        /// <summary>
        /// Clears all vertical lines (including main lines)
        /// </summary>
        public void ClearVertical()
        {
            vRaster.Clear();
            vStepCaption.Clear();
            // After a clear the counter is 0, so at least one vertical sub step has to be added
            // before GetControl, or the modulo there divides by zero.
            vSubStepCount = 0;
        }
        /// <summary>
        /// Adds vertical sub step, which isn't visible
        /// </summary>
        /// <param name="hasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        public void AddVerticalInvisibleSubStep(bool hasCaption)
        {
            // A zero thickness with a null material still takes up a slot in the step count. It
            // only shifts the caption indices and draws nothing.
            AddVerticalSubStep(hasCaption, 0f, null);
        }
        /// <summary>
        /// Adds a vertical sub steps between two main steps and order to set an easy to see border
        /// </summary>
        /// <param name="hasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        public void AddVerticalSubStep(bool hasCaption)
        {
            AddVerticalSubStep(hasCaption, stdThickness, stdMaterial);
        }
        /// <summary>
        /// Adds a vertical sub steps between two main steps and order to set an easy to see border
        /// </summary>
        /// <param name="thickness">The thickness of the border</param>
        /// <param name="hasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        public void AddVerticalSubStep(bool hasCaption, float thickness)
        {
            AddVerticalSubStep(hasCaption, thickness, stdMaterial);
        }
        /// <summary>
        /// Adds a vertical sub steps between two main steps and order to set an easy to see border
        /// </summary>
        /// <param name="hasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        /// <param name="thickness">The thickness of the border</param>
        /// <param name="material">The material to be used</param>
        public void AddVerticalSubStep(bool hasCaption, float thickness, MaterialWrapper material)
        {
            vRaster.AddSubStepLine(thickness, material);
            if (hasCaption)
            {
                vStepCaption.Add(vSubStepCount);
            }
            vSubStepCount++;
        }

        /// <summary>
        /// Adds a horizontal and a vertical sub steps between two main steps and order to set an easy to see border
        /// </summary>
        /// <param name="hasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        public void AddSubStep(bool hasCaption)
        {
            AddSubStep(hasCaption, stdThickness, stdMaterial);
        }
        /// <summary>
        /// Adds a horizontal and a vertical sub steps between two main steps and order to set an easy to see border
        /// </summary>
        /// <param name="hasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        /// <param name="thickness">The thickness of the border</param>
        public void AddSubStep(bool hasCaption, float thickness)
        {
            AddSubStep(hasCaption, thickness, stdMaterial);
        }
        /// <summary>
        /// Adds a horizontal and a vertical sub steps between two main steps and order to set an easy to see border
        /// </summary>
        /// <param name="hasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        /// <param name="thickness">The thickness of the border</param>
        /// <param name="material">The material to be used</param>
        public void AddSubStep(bool hasCaption, float thickness, MaterialWrapper material)
        {
            AddSubStep(hasCaption, thickness, material, hasCaption, thickness, material);
        }
        /// <summary>
        /// Adds a horizontal and a vertical sub steps between two main steps and order to set an easy to see border
        /// </summary>
        /// <param name="horizontalHasCaption">If the caption of the offset of the steps should be aligned with this one</param>
        /// <param name="horizontalThickness">The thickness of the horizontal border</param>
        /// <param name="horizontalMaterial">The material to be used for the horizontal border</param>
        /// <param name="verticalHasCaption">If the caption of the offset of the step should be aligned with this one</param>
        /// <param name="verticalThickness">The thickness of the vertical border</param>
        /// <param name="verticalMaterial">The material to be used for the vertical border</param>
        public void AddSubStep(bool horizontalHasCaption, float horizontalThickness, MaterialWrapper horizontalMaterial,
            bool verticalHasCaption, float verticalThickness, MaterialWrapper verticalMaterial)
        {
            AddHorizontalSubStep(horizontalHasCaption, horizontalThickness, horizontalMaterial);
            AddVerticalSubStep(verticalHasCaption, verticalThickness, verticalMaterial);
        }

        /// <summary>
        /// Hides the zero axis horizontally and doesn't count it anymore as a sub or main step
        /// </summary>
        public void SetHorizontalZeroAxisInvisible()
        {
            hRaster.SetZeroAxisInvisible();
        }
        /// <summary>
        /// Sets the horizontal zero axis and thus counts it as a main step with caption, has standard line width and material
        /// </summary>
        public void SetHorizontalZeroAxis(float thickness)
        {
            SetHorizontalZeroAxis(thickness, stdMaterial);
        }
        /// <summary>
        /// Sets the horizontal zero axis and thus counts it as a main step with caption, has standard line material
        /// </summary>
        public void SetHorizontalZeroAxis(float thickness, MaterialWrapper material)
        {
            hRaster.SetZeroAxis(thickness, material);
        }
        /// <summary>
        /// Hides the zero axis vertically and doesn't count it anymore as a sub or main step
        /// </summary>
        public void SetVerticalZeroAxisInvisible()
        {
            vRaster.SetZeroAxisInvisible();
        }
        /// <summary>
        /// Sets the vertical zero axis and thus counts it as a main step with caption, has standard line width and material
        /// </summary>
        public void SetVerticalZeroAxis(float thickness)
        {
            SetVerticalZeroAxis(thickness, stdMaterial);
        }
        /// <summary>
        /// Sets the vertical zero axis and thus counts it as a main step with caption, has standard line material
        /// </summary>
        public void SetVerticalZeroAxis(float thickness, MaterialWrapper material)
        {
            vRaster.SetZeroAxis(thickness, material);
        }
        /// <summary>
        /// Sets the horizontal and vertical zero axis and thus counts it as a main step with caption, ,has standard line width and material
        /// </summary>
        public void SetZeroAxis(float thickness)
        {
            SetZeroAxis(thickness, stdMaterial);
        }
        /// <summary>
        /// Sets the horizontal and vertical zero axis and thus counts it as a main step with caption, has standard line material
        /// </summary>
        public void SetZeroAxis(float thickness, MaterialWrapper material)
        {
            SetZeroAxis(thickness, material, thickness, material);
        }
        /// <summary>
        /// Sets the horizontal and vertical zero axis and thus counts it as a main step with caption
        /// </summary>
        public void SetZeroAxis(float horizontalThickness, MaterialWrapper horizontalMaterial,
            float verticalThickness, MaterialWrapper verticalMaterial)
        {
            SetHorizontalZeroAxis(horizontalThickness, horizontalMaterial);
            SetVerticalZeroAxis(verticalThickness, verticalMaterial);
        }
        /// <summary>
        /// Hides the zero axis horizontally and vertically and doesn't count it anymore as a sub or main step
        /// </summary>
        public void SetZeroAxisInvisible()
        {
            SetHorizontalZeroAxisInvisible();
            SetVerticalZeroAxisInvisible();
        }

        /// <summary>
        /// Sets the horizontal border which have the standard line thickness and color and uses it as a main step
        /// </summary>
        public void SetHorizontalBorder(float thickness)
        {
            SetHorizontalBorder(thickness, stdMaterial);
        }
        /// <summary>
        /// Sets the horizontal border which has the standard line color and uses it as a main step
        /// </summary>
        public void SetHorizontalBorder(float thickness, MaterialWrapper material)
        {
            hRaster.SetBorder(thickness, material);
        }
        /// <summary>
        /// Sets the vertical border which have the standard line thickness and color and uses it as a main step
        /// </summary>
        public void SetVerticalBorder(float thickness)
        {
            SetVerticalBorder(thickness, stdMaterial);
        }
        /// <summary>
        /// Sets the vertical border which have the standard line color and uses it as a main step
        /// </summary>
        public void SetVerticalBorder(float thickness, MaterialWrapper material)
        {
            vRaster.SetBorder(thickness, material);
        }

        /// <summary>
        /// Specifies if the step of the lower left corner should be captioned or not
        /// </summary>
        public void SetLeftLowerCaption(bool horizontalAxis, bool verticalAxis)
        {
            // These flags only decide whether the lowest step (min) on each axis gets a caption.
            // The other steps still follow the caption index lists.
            hAxisCaption = horizontalAxis;
            vAxisCaption = verticalAxis;
        }

        private bool hAxisCaption = true;
        private bool vAxisCaption = true;

        #endregion

        #region offset Stuff

        /// <summary>
        /// Sets the offset between the captions and the chart, thus creating a border
        /// </summary>
        public void SetTextOffset(float horizontalOffset, float verticalOffset)
        {
            textOffset.x = horizontalOffset;
            textOffset.y = verticalOffset;
        }

        #endregion

        #region Chart Stuff
        /// <summary>
        /// Adds a chart to this board to render. A chart coordinates lies above any other chart which was added before, the z-order
        /// is set to 0
        /// </summary>
        /// <param name="chart">The chart to add</param>
        public void AddChart(ChartMesh chart)
        {
            // A chart is listed once, but it is still handed to the chart manager every time.
            // Calling this again with the same chart re-registers it, for example to change its
            // depth.
            if (!charts.Contains(chart))
            {
                charts.Add(chart);
            }
            ChartManager.Instance.AddChart(chart);
        }

        /// <summary>
        /// Adds a chart to this board to render
        /// </summary>
        /// <param name="chart">The chart to add</param>
        /// <param name="depth">The z-order for rendering, the less the deeper the chart with this z-order is, means it is drawn below another chart
        /// if the z-order is smaller</param>
        public void AddChart(ChartMesh chart, float depth)
        {
            if (!charts.Contains(chart))
            {
                charts.Add(chart);
            }
            ChartManager.Instance.AddChart(chart, depth);
        }

        /// <summary>
        /// Removes a chart from this board to render. Needs to be called if the chart is destroyed or disposed but you want to reuse it once again.
        /// </summary>
        public void RemoveChart(ChartMesh chart)
        {
            // This only drops the chart from this helper's list. It stays registered with the
            // chart manager and is not disposed.
            if (charts.Contains(chart))
            {
                charts.Remove(chart);
            }
        }

        /// <summary>
        /// Removes all charts from this board You want to use this on shutdown. 
        /// </summary>
        public void RemoveAllCharts()
        {
            // Every pass removes index 0, so the loop ends once the list is empty.
            while (charts.Count > 0)
            {
                RemoveChart(charts[0]);
            }
        }

        #endregion

        /// <summary>
        /// The material name alternates between suffix 0 and 1. The material still bound to the
        /// control keeps existing while its replacement is built, and only the older one is
        /// removed.
        /// </summary>
        private int refreshTextureNameAppendix = 0;
        /// <summary>
        /// Refreshs the chart texture
        /// </summary>
        public void RefreshChartTexture()
        {
            // The raster visual is built again from the current raster definitions, so raster
            // changes made since the last snapshot show up in the refreshed texture.
            if (boardVisual != null)
            {
                boardVisual.Dispose();
            }

            boardVisual = new ChartBoardVisual(board, hRaster, vRaster);
            ChartManager.Instance.AddChart(boardVisual, 0f);

            // At this point the counter still points at the material the control uses. It is
            // removed just before a new one is made under the other suffix.
            MaterialManager.Singleton.Remove(name + MATERIAL_APPENDIX + refreshTextureNameAppendix);
            // The snapshot texture keeps the same name on every refresh, so the old one has to be
            // removed before TakeSnapshot creates it again.
            TextureManager.Singleton.Remove(name + TEXTURE_APPENDIX);
            ChartManager.Instance.TakeSnapshot(name + TEXTURE_APPENDIX, board, boardVisual,
                this.backTextureInRam, charts.ToArray());

            // For example, if suffix 0 is bound now, the clone gets suffix 1, and the next refresh
            // removes 0 and returns to it.
            refreshTextureNameAppendix = (refreshTextureNameAppendix + 1) % 2;
            // The clone is only needed for its side effect of registering a named material. The
            // returned pointer is released right away, and the material is looked up later by its
            // name.
            using (MogreHelper.CloneMaterialPtrByName("Dummy", name + MATERIAL_APPENDIX + refreshTextureNameAppendix, name + TEXTURE_APPENDIX))
            {
            }
            chartControl.MaterialSchemeName = name + MATERIAL_APPENDIX + refreshTextureNameAppendix;
            chartControl.Texture.FileName = name + TEXTURE_APPENDIX;
        }

        #region Set Up the control
        /// <summary>
        /// Sets up a board control which uses the so far set up properties and stores it
        /// </summary>
        /// <returns>The newly generated control</returns>
        public BaseTexturedControl GetControl()
        {
            // The previous control is disposed, so a caller must not keep using a control from an
            // earlier call.
            DeleteControl();
            //do some checks
            if (writeHorizontalAxisCaption == null || writeVerticalAxisCaption == null)
            {
                throw new Exception("the delegates for writing the captions hasn't been set correctly");
            }

            Mogre.Vector4 borderSize = default(Vector4);
            //set border of board
            board.SetBorder((uint)(0.5f * System.Math.Max(hRaster.GetBorderThickness(), System.Math.Max(vRaster.GetBorderThickness(),
                System.Math.Max(hRaster.GetZeroAxisThickness(), vRaster.GetZeroAxisThickness())))));
            foreach (ChartMesh chart in charts)
            {
                // Each chart can widen the border so its overlap fits. The +1 covers the
                // truncation of the float overlap.
                board.SetBorderIfBigger((uint)chart.GetMaximumOverlap() + 1);
            }

            List<Label> labels = new List<Label>();
            //iterate all captions and set their positions and sizes
            int min = (int)System.Math.Round(board.Min.x / board.StepWidth);
            int max = (int)System.Math.Round(board.Max.x / board.StepWidth);
            for (int step = min; step <= max; step++)
            {
                if (step != min || hAxisCaption)
                {
                    // The step is mapped into one main-step cycle, and only indices registered
                    // through the constructor or the AddSubStep calls get captions. C# % keeps the
                    // sign of the dividend, so the remainder is shifted into the non-negative range
                    // to match the stored indices.
                    if (hStepCaption.Contains(((step % hSubStepCount) + hSubStepCount) % hSubStepCount))
                    {
                        Label label = new Label(name + "_captionH" + step);
                        label.Text = writeHorizontalAxisCaption(step);
                        label.TextSchemeName = TextScheme.Name;
                        label.Size = textScheme.MeasureString(label.Text);
                        label.Position = new Position((int)(step * board.StepWidth - 0.5f * label.Size.Width),
                            (int)((board.Max.y + textOffset.y) + label.Size.Height));
                        // Constructing the label adds it to the orphan list. It is taken out
                        // because it is added to chartControl later as a child.
                        GuiManager.Singleton.OrphanControls.Remove(label); //have to remove again...
                        CheckBorderSize(label.Position, label.Size, ref borderSize);
                        labels.Add(label);
                    }
                }
            }
            List<Label> vLabels = new List<Label>();
            min = (int)System.Math.Round(board.Min.y / board.StepHeight);
            max = (int)System.Math.Round(board.Max.y / board.StepHeight);
            for (int step = min; step <= max; step++)
            {
                if (step != min || vAxisCaption)
                {
                    if (vStepCaption.Contains(((step % vSubStepCount) + vSubStepCount) % vSubStepCount))
                    {
                        Label label = new Label(name + "_captionV" + step);
                        label.Text = writeVerticalAxisCaption(step);
                        label.TextSchemeName = TextScheme.Name;
                        label.Size = textScheme.MeasureString(label.Text);
                        GuiManager.Singleton.OrphanControls.Remove(label);
                        label.Position = new Position((int)((board.Min.x - textOffset.x) - 0.5f * label.Size.Width),
                            (int)(board.Max.y - step * board.StepHeight));
                        // The border check runs after the position is set, so it sees the label's
                        // final position.
                        CheckBorderSize(label.Position, label.Size, ref borderSize);
                        vLabels.Add(label);
                    }
                }
            }
            // The tracked extents can be negative distances. Abs makes them widths, and +1 keeps
            // every side at least one pixel.
            borderSize.w = System.Math.Abs(borderSize.w) + 1;
            borderSize.x = System.Math.Abs(borderSize.x) + 1;
            borderSize.y = System.Math.Abs(borderSize.y) + 1;
            borderSize.z = System.Math.Abs(borderSize.z) + 1;
            //now set border of board
            board.SetBorderIfBigger((uint)borderSize.y, (uint)borderSize.w, (uint)borderSize.x, (uint)borderSize.z);
            // A ChartBoardVisual may already exist from an earlier GetControl. It is disposed and
            // built again, because the borders set above change the board size it draws.
            if (boardVisual != null)
            {
                boardVisual.Dispose();
            }
            boardVisual = new ChartBoardVisual(board, hRaster, vRaster);
            ChartManager.Instance.AddChart(boardVisual, 0f);
            // The Border list is changed in place through this reference. The padding added here,
            // right +5, up +10 and down fixed at 30, goes into the snapshot size. The right value
            // is also used later to shift the horizontal captions.
            SortedList<FourWayDirection, uint> border = board.Border;
            border[FourWayDirection.East] = border[FourWayDirection.East] + 5;
            SortedList<FourWayDirection, uint> border1 = board.Border;
            border1[FourWayDirection.North] = border1[FourWayDirection.North] + 10;
            board.Border[FourWayDirection.South] = 30;
            ChartManager.Instance.TakeSnapshot(name + TEXTURE_APPENDIX, board.GetSize(), board,
                boardVisual, backTextureInRam, charts.ToArray());

            // The refresh suffix is used as it stands, so the control binds to whichever of the
            // two material names RefreshChartTexture will leave alone on its next swap.
            using (MaterialPtr myMaterialPtr = MogreHelper.CloneMaterialPtrByName("Dummy", name + MATERIAL_APPENDIX + refreshTextureNameAppendix, name + TEXTURE_APPENDIX))
            {
                chartControl = new BaseTexturedControl(name, myMaterialPtr.Name, new Size(
                    board.GetSize().Width, board.GetSize().Height));
            }
            chartControl.Texture.FileName = name + TEXTURE_APPENDIX;
            GuiManager.Singleton.OrphanControls.Remove(chartControl);

            // The raster visual only has to be registered while the snapshot is taken. The texture
            // already holds it after that.
            ChartManager.Instance.RemoveChart(boardVisual);

            //press them into the control
            foreach (Label l in labels)
            {
                // The captions are moved into the control's own coordinates. X is shifted by the
                // right padding, and Y goes below the whole value range plus two label heights.
                l.Position = new Position(l.Position.X + (int)border[FourWayDirection.East],
                    (int)(System.Math.Abs(board.Max.y) + System.Math.Abs(board.Min.y)) + 2 * l.Height);
                chartControl.Controls.Add(l);
            }
            foreach (Label l in vLabels)
            {
                // The vertical captions are pinned near the left edge and moved down half a label
                // height, so the text is centred on its raster line.
                l.Position = new Position(2, l.Position.Y + (int)(0.5f * l.Height));
                chartControl.Controls.Add(l);
            }

            // The panel is added last, so it fills and covers the control above the labels.
            Panel cage = new Panel(chartControl.Name + "_cage");
            cage.Size = chartControl.Size;
            cage.Dock = DockStyle.Fill;
            chartControl.Controls.Add(cage);

            return chartControl;
        }

        private void CheckBorderSize(Position position, Size size, ref Mogre.Vector4 outVector)
        {
            // The label's rectangle is moved back by its own size and offset by the board minimum.
            // Then each side's extent is pushed out further whenever this label passes it.
            position = new Position(position.X - size.Width + (int)board.Min.x, position.Y - size.Height + (int)board.Min.y);
            if (position.X < board.Min.x + outVector.x)
            {
                outVector.x = position.X - board.Min.x;
            }
            if (position.X > board.Max.x + outVector.z)
            {
                outVector.z = position.X - board.Max.x;
            }
            if (position.Y < board.Min.y + outVector.y)
            {
                outVector.y = position.Y - board.Min.y;
            }
            if (position.Y > board.Max.y + outVector.w)
            {
                outVector.w = position.Y - board.Max.y;
            }
        }

        /// <summary>
        /// Deletes the last created control
        /// </summary>
        private void DeleteControl()
        {
            // If GetControl has never been called there is nothing to dispose. The field is not
            // cleared here, so GetControl always replaces it right after this.
            if (chartControl == null)
            {
                return;
            }
            chartControl.Dispose();
        }
        #endregion

        #region Destroy Content and Control

        /// <summary>
        /// Releases the content, in detail the generated snapshot. 
        /// </summary>
        public void ReleaseContent()
        {
            MaterialManager.Singleton.Remove(name + MATERIAL_APPENDIX + refreshTextureNameAppendix);
            // Both alternating material names are removed, because either one may be registered
            // depending on how many refreshes have run.
            MaterialManager.Singleton.Remove(name + MATERIAL_APPENDIX + ((refreshTextureNameAppendix + 1) % 2));
            TextureManager.Singleton.Remove(name + TEXTURE_APPENDIX);
        }

        /// <summary>
        /// Disposes everything this helper created so far, such as the charts and the board. You need to call this if you want destroy this helper immediatly
        /// </summary>
        public void Dispose()
        {
            writeHorizontalAxisCaption = writeVerticalAxisCaption = null;
            // This disposes the charts themselves, not just the list entries, so they cannot be
            // added again afterwards.
            while (charts.Count > 0)
            {
                charts[0].Dispose();
                charts.RemoveAt(0);
            }
            // boardVisual is only assigned in GetControl or RefreshChartTexture, so it may still
            // be null here.
            if (boardVisual != null)
            {
                boardVisual.Dispose();
            }
            boardVisual = null;

            ClientMain.App.Scene.DeviceRestored -= Scene_DeviceRestored;
        }
        #endregion
    }
}
