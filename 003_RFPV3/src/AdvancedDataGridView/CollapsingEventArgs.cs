using System.ComponentModel;

namespace AdvancedDataGridView
{
    /// <summary>The delegate that defines the event handler that handle the Collapsing event.</summary>
    public delegate void CollapsingEventHandler(object sender, CollapsingEventArgs e);

    /// <summary>Provides data for the Collapsing event.</summary>
    public class CollapsingEventArgs : CancelEventArgs
    {
        /// <summary>Constructor. Initializes the CollapsingEventArgs class.</summary>
        public CollapsingEventArgs()
            : this(false, false)
        {

        }

        /// <summary>Constructor. Initializes the CollapsingEventArgs class with the specified value on the RemoveFromView property.</summary>
        /// <param name="removefromview">A value indicating whether all the child nodes to be removed from the view or not.</param>
        public CollapsingEventArgs(bool removefromview)
            : this(removefromview, false)
        {

        }

        /// <summary>Constructor. Initializes the CollapsingEventArgs class with the specified value on the RemoveFromView property and
        /// indicating if the event should be canceled or not.</summary>
        /// <param name="removefromview">A value indicating whether all the child nodes to be removed from the view or not.</param>
        /// <param name="cancel">Set to true to cancel the event, false otherwise.</param>
        public CollapsingEventArgs(bool removefromview, bool cancel)
            : base(cancel)
        {
            // Cancel is set by the CancelEventArgs base, so a handler setting Cancel = true can
            // stop the collapse. Both chained constructors pass false for it.
            RemoveFromView = removefromview;
        }

        /// <summary>A value indicating whether all the child nodes to be removed from the view or not.</summary>
        [Description("A value indicating whether all the child nodes to be removed from the view or not.")]
        [DefaultValue(false)]
        public bool RemoveFromView { get; set; }
    }
}
