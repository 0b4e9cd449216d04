/*
 * Declares an enum-only attribute that passes its type argument straight to EnumDescAttribute.
 */
using System;
using Tallelio.Alex.Resources;

namespace Tallelio.Alex.Container.Resources {
    [AttributeUsage(AttributeTargets.Enum)]
    public class ContainerEnumDescAttribute : EnumDescAttribute {
        public ContainerEnumDescAttribute(Type t) : base(t) {}
    }
}
