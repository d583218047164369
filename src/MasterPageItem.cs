/*
 * One side-menu entry: display title, icon file, page type to open and a numeric id.
 */
using System;

namespace Sydanix
{
    public class MasterPageItem
    {
        public string Title { get; internal set; }

        public string IconSource { get; internal set; }

        public Type TargetType { get; internal set; }

        public int ItemId { get; set; }
    }
}
