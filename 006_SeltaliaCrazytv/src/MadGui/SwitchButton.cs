/*
 * Cycles a button through a list of materials, one step per click, wrapping from the last back to
 * the first; State is the index of the material shown.
 */
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// A simple class that switches the materials of the button upon click.
    /// </summary>
    public class SwitchButton : Button
    {
        private string[] materials;
        private int state;

        public SwitchButton(string name, Size size, string[] materials) : base(name, string.Empty, size)
        {
            this.materials = materials;
            // Starting at -1 makes the first AdvanceState land on index 0, so a new button shows
            // materials[0].
            state = -1;
            AdvanceState();
        }

        public int State
        {
            get
            {
                return state;
            }
        }

        public void AdvanceState()
        {
            // With three materials the state runs 0, 1, 2, 0; an empty array makes this modulo
            // throw DivideByZeroException.
            state = (state + 1) % materials.Length;
            MaterialSchemeName = materials[state];
        }

        protected override void OnMouseClick(MouseButton mb)
        {
            // The state advances before the base click handling, so click handlers already see the
            // new State.
            AdvanceState();
            base.OnMouseClick(mb);
        }
    }
}
