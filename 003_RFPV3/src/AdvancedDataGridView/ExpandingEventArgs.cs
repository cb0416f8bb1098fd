using System.ComponentModel;

namespace AdvancedDataGridView
{
    /// <summary>The delegate that defines the event handler that handle the Expanding event.</summary>
    public delegate void ExpandingEventHandler(object sender, ExpandingEventArgs e);

    /// <summary>Provides data for the Expanding event.</summary>
    public class ExpandingEventArgs : CancelEventArgs
    {
        /// <summary>Constructor. Initializes the ExpandingEventArgs class.</summary>
        public ExpandingEventArgs()
            : this(false, false)
        {

        }

        /// <summary>Constructor. Initializes the ExpandingEventArgs class with the specified value on the ShouldShowInView property.</summary>
        /// <param name="showninview">A value indicating whether all the child nodes to be shown in the view or not.</param>
        public ExpandingEventArgs(bool showninview)
            : this(showninview, false)
        {

        }

        /// <summary>Constructor. Initializes the ExpandingEventArgs class with the specified value on the ShouldShowInView property and
        /// indicating if the event should be canceled or not.</summary>
        /// <param name="showninview">A value indicating whether all the child nodes to be shown in the view or not.</param>
        /// <param name="cancel">Set to true to cancel the event, false otherwise.</param>
        public ExpandingEventArgs(bool showninview, bool cancel)
            : base(cancel)
        {
            // Cancel comes from the CancelEventArgs base, so a handler can stop the expansion by
            // setting it. Note that the property is named ShouldShowInView while the parameter is
            // named showninview.
            ShouldShowInView = showninview;
        }

        /// <summary>A value indicating whether all the child nodes to be shown in the view or not.</summary>
        [Description("A value indicating whether all the child nodes to be shown in the view or not.")]
        [DefaultValue(false)]
        public bool ShouldShowInView { get; set; }
    }
}
