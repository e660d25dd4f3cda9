/*
 * Describes a menu entry by its title, its icon and the Type it targets.
 */
using System;

namespace QuaneTo.Model
{
    public class MasterPageItem
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public Type TargetType { get; set; }
    }
}
