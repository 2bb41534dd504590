/*
 * Describes a tag by index, name and tag type, and can be created only inside the assembly. One
 * constructor takes the type as an enum and accepts seven listed values; the other parses a text
 * form. Both validate the type before calling Set, which stores all three values without checks.
 */
using System;

namespace Braritor.Interface.Data
{
    /// <summary>
    /// 标记数据
    /// </summary>
    public class TagItem
    {
        /// <summary>
        /// 索引
        /// </summary>
        public uint Index { get; private set; }

        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 类型 - 该类型非为数据类型，是从属格式类型!!!
        /// </summary>
        public InterfaceTagTypes ItemType { get; private set; }

        private TagItem() { }

        internal TagItem(uint index, string name, InterfaceTagTypes itemType) : this()
        {
            // Any enum value outside the seven cases, including undefined numeric values, throws
            // NotSupportedException before any property is set.
            switch (itemType)
            {
                case InterfaceTagTypes.Digital:
                case InterfaceTagTypes.Analog:
                case InterfaceTagTypes.String:
                case InterfaceTagTypes.Post:
                case InterfaceTagTypes.String1:
                case InterfaceTagTypes.Composite:
                case InterfaceTagTypes.BidirectionalIndex:
                    Set(index, name, itemType);
                    break;
                default:
                    throw new NotSupportedException($"Format: {itemType}");
            }
        }

        internal TagItem(uint index, string name, string itemType) : this()
        {
            // The text is lower-cased before matching, so "Analog", "A" and "1" all give Analog,
            // but surrounding spaces are not trimmed, so " a" throws. Only five types have text
            // forms, so String1 and BidirectionalIndex can come only from the enum constructor. A
            // null string throws NullReferenceException at ToLower.
            switch (itemType.ToLower())
            {
                case "0":
                case "d":
                case "digital":
                    Set(index, name, InterfaceTagTypes.Digital);
                    break;
                case "1":
                case "a":
                case "analog":
                    Set(index, name, InterfaceTagTypes.Analog);
                    break;
                case "2":
                case "p":
                case "post":
                    Set(index, name, InterfaceTagTypes.Post);
                    break;
                case "3":
                case "s":
                case "string":
                    Set(index, name, InterfaceTagTypes.String);
                    break;
                case "4":
                case "c":
                case "composite":
                    Set(index, name, InterfaceTagTypes.Composite);
                    break;
                default:
                    throw new NotSupportedException($"Format: {itemType}");
            }
        }

        /// <summary>
        /// Overwrites all three values and checks none of them; the type checks exist only in the
        /// constructors.
        /// </summary>
        internal void Set(uint index, string name, InterfaceTagTypes itemType)
        {
            Index = index;
            Name = name;
            ItemType = itemType;
        }
    }
}
