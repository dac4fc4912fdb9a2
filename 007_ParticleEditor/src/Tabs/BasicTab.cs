/*
 * A panel for one affector that shows its index and, when the remove button is clicked, raises
 * AffectorRemoveEvent with that index so a subscriber can remove the affector. The index is set in
 * the constructor and shown in the label.
 */
using System;
using System.Windows.Forms;

namespace ParticleEditor.Tabs
{
    public partial class BasicTab : UserControl
    {
        public delegate void AffectorRemovedHandler(Object sender, AffectorRemovedArgs args);

        public event AffectorRemovedHandler AffectorRemoveEvent;
        public AffectorTabType affectorType;
        protected ushort affectorIndex;

        public ushort AffectorIndex
        {
            get { return affectorIndex; }
        }

        public AffectorTabType AffectorType
        {
            get { return affectorType; }
            private set { }
        }

        public BasicTab(ushort _affector_index)
        {
            // This must run first because it creates aff_index_label, which the next lines write
            // to.
            InitializeComponent();
            affectorIndex = _affector_index;
            aff_index_label.Text = "Index " + affectorIndex;
        }

        private void removeAffector_Click(object sender, EventArgs e)
        {
            AffectorRemovedArgs args = new AffectorRemovedArgs();
            args.index = affectorIndex;
            // If nothing has subscribed, the click does nothing.
            if (AffectorRemoveEvent != null) AffectorRemoveEvent(this, args);
        }
    }
}
