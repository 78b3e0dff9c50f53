/*
 * Marks a class with the kind of view it represents, an optional view-model type and whether it
 * has an owner. Only one instance of this attribute is allowed per class.
 */
using System;

namespace ObleMex.Core.Presentation.ViewModel
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ViewAttribute : Attribute
    {
        public ViewType Type { get; set; }
        public ViewModelType? VMType { get; set; } = default(ViewModelType?);
        /// <summary>
        /// True unless the attribute usage sets it to false.
        /// </summary>
        public bool HasOwner { get; set; } = true;

        /// <summary>
        /// Leaves VMType null, so no view-model type is attached.
        /// </summary>
        public ViewAttribute(ViewType type)
        {
            this.Type = type;
            this.VMType = default(ViewModelType?);
        }

        public ViewAttribute(ViewType type, ViewModelType vmType)
        {
            this.Type = type;
            this.VMType = vmType;
        }
    }
}
