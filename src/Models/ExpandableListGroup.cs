using System.Collections.ObjectModel;

namespace EVTANEX.Models
{
    /// <summary>
    /// A list group whose items are shown only while it is expanded.
    /// </summary>
    public class ExpandableListGroup<T> : ObservableCollection<T>
    {
        public string Key { get; set; }
        public bool IsExpanded { get; set; }

        /// <summary>
        /// The arrow shown in the group header for the current state.
        /// </summary>
        public string Icon
        {
            get { return IsExpanded ? "icon_arrow_up.png" : "icon_arrow_down.png"; }
        }

        public void InvertExpandState()
        {
            IsExpanded = !IsExpanded;
        }
    }
}
