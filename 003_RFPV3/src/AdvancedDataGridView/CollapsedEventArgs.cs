using System;
using System.ComponentModel;

namespace AdvancedDataGridView
{
    /// <summary>The delegate that defines the event handler that handle the Collapsed event.</summary>
    public delegate void CollapsedEventHandler(object sender, CollapsedEventArgs e);

    /// <summary>Provides data for the Collapsed event.</summary>
    public class CollapsedEventArgs : EventArgs
    {
        /// <summary>Constructor. Initializes the CollapsedEventArgs class.</summary>
        public CollapsedEventArgs()
            : this(false)
        {

        }

        /// <summary>Constructor. Initializes the CollapsedEventArgs class with the specified value on the RemovedFromView property.</summary>
        /// <param name="removedfromview">A value indicating whether all the child nodes are removed from the view or not.</param>
        public CollapsedEventArgs(bool removedfromview)
        {
            // The parameterless constructor chains here with false, so RemovedFromView defaults to
            // false, matching the DefaultValue attribute.
            RemovedFromView = removedfromview;
        }

        /// <summary>A value indicating whether all the child nodes are removed from the view or not.</summary>
        [Description("A value indicating whether all the child nodes are removed from the view or not.")]
        [DefaultValue(false)]
        public bool RemovedFromView { get; set; }
    }
}
