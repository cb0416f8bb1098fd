using System;
using System.ComponentModel;

namespace AdvancedDataGridView
{
    /// <summary>The delegate that defines the event handler that handle the Expanded event.</summary>
    public delegate void ExpandedEventHandler(object sender, ExpandedEventArgs e);

    /// <summary>Provides data for the Expanded event.</summary>
    public class ExpandedEventArgs : EventArgs
    {
        /// <summary>Constructor. Initializes the ExpandedEventArgs class.</summary>
        public ExpandedEventArgs()
            : this(false)
        {

        }

        /// <summary>Constructor. Initializes the ExpandedEventArgs class with the specified value on the ShownInView property.</summary>
        /// <param name="showninview">A value indicating whether all the child nodes have been shown in the view or not.</param>
        public ExpandedEventArgs(bool showninview)
        {
            // The parameterless constructor passes false, which agrees with the DefaultValue
            // attribute on ShownInView.
            ShownInView = showninview;
        }

        /// <summary>A value indicating whether all the child nodes have been shown in the view or not.</summary>
        [Description("A value indicating whether all the child nodes have been shown in the view or not.")]
        [DefaultValue(false)]
        public bool ShownInView { get; set; }
    }
}
