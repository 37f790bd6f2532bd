/*
 * Menu entry data: a title, an icon and a target Type.
 */
using System;

namespace EVTANEX.Models
{
    public class MainMenuItem
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
    }
}
