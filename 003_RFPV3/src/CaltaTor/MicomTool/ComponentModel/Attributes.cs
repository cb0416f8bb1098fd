/*
 * Defines attributes for properties: a display order number, and two marker attributes for a
 * confirmation before a value change and a notice after it. Each one may appear once per property
 * and is inherited by overriding properties.
 */
using System;

namespace CaltaTor.MicomTool.ComponentModel
{
    /// <summary>
    /// 表示項目の順序を指定する属性です。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class PropertyOrderAttribute : Attribute
    {
        /// <summary>
        /// 指定の順番を返します。
        /// </summary>
        public int Order { get { return this.propertyOrder; } }

        /// <summary>
        /// プロパティの表示順を設定します。
        /// </summary>
        /// <param name="order">表示順番号。</param>
        public PropertyOrderAttribute(int order)
        {
            // Stored unchecked, so any int, including negatives and values shared by several
            // properties, is accepted.
            this.propertyOrder = order;
        }

        /// <summary>
        /// プロパティの順番.
        /// </summary>
        int propertyOrder;
    }

    /// <summary>
    /// プロパティ値の変更前に確認を行う属性です。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class PropertyValueChangeConfirmAttribute : Attribute
    {
        /// <summary>
        /// Carries no data; only its presence on a property matters.
        /// </summary>
        public PropertyValueChangeConfirmAttribute() { }
    }

    /// <summary>
    /// プロパティ値の変更後に通知を行う属性です。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class PropertyValueChangedNoticeAttribute : Attribute
    {
        /// <summary>
        /// Like the confirm marker, it holds no data and is recognised only by its presence.
        /// </summary>
        public PropertyValueChangedNoticeAttribute() { }
    }
}
