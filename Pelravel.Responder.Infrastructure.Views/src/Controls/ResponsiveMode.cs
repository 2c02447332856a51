namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Describes the way that the SplitView changes if the window size changes. 
    /// </summary>
    public enum ResponsiveMode
    {
        /// <summary>
        /// Will remove the Content Container and/or the NavigationPane when both get too small for the window size. 
        /// </summary>
        Remove,

        /// <summary>
        /// Will remove the navigation pane first. It will then resize Content Container until it hits the
        /// MinContentPaneWidth setting. It will then remove the Content Container. 
        /// </summary>
        CascadeResize,

        /// <summary>
        /// Will resize the navigationPane and Content Container uniformly until the point where
        /// each one of the items goes below it's minimum setting. The far left side pane 
        /// will then be removed. The Content Container will then be resized until it hits a minimum value 
        /// and it will then be removed at the smallest size.    
        /// </summary>
        UniformResize,
    }
}
