/*
 * An observable collection of items labelled by a string key.
 */
using System.Collections.ObjectModel;

namespace EVTANEX.Models
{
    public class ListGroupItem<T> : ObservableCollection<T>
    {
        public string Key { get; set; }
    }
}
