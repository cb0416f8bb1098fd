/*
 * Shows this dynamic property holder in a PropertyGrid and keeps the edited row selected after
 * edits that force a redraw. BindPropertyGird must run first, because the handlers and the item
 * search all use the stored grid. When a bool property or one marked with
 * UpdatePropertyGridAttribute changes, the grid is refreshed. The edited property's name is kept
 * in a field so that a temporarily attached selection handler, and a final call afterwards, can
 * find that row again in the rebuilt item tree. It can also list the holder's dynamic descriptors
 * and tell whether any of them is browsable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using System.Windows.Forms;
using System.ComponentModel;

using CaltaTor.MicomTool.ComponentModel;


using RFPV3.GUI.PropertyGridComponent;
using System;

namespace CaltaTor.FlashProgrammer.Forms.PropertyGridComponent
{
    /// <summary>
    /// PropertyGridに対してDynamicPropertyHolderをバインドします。
    /// </summary>
    public class PropertyGridBase : DynamicPropertyHolder
    {
        #region 変数
        /// <summary>
        /// Set by BindPropertyGird and null before it; every handler and the item search read it.
        /// </summary>
        public PropertyGrid _propertyGrid;

        /// <summary>
        /// Name of the property whose change caused the last refresh; shared by the value-changed
        /// handler and the selection handler while Refresh runs.
        /// </summary>
        private string _changePropertyName;
        #endregion

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public PropertyGridBase()
        {
        }

        /// <summary>
        /// PropertyGridにバインドします。
        /// </summary>
        /// <param name="propertyGrid"></param>
        public void BindPropertyGird(PropertyGrid propertyGrid)
        {
            this._propertyGrid = propertyGrid;
            // Makes this holder the edited object, so the descriptors it exposes become the grid
            // rows.
            _propertyGrid.SelectedObject = this;
            _propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(_propertyGrid_PropertyValueChanged);
        }

        /// <summary>
        /// プロパティ値が変わった時の処理をします。
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        void _propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            PropertyDescriptor descriptor = e.ChangedItem.PropertyDescriptor;
            if (descriptor is null)
            {
                // A change without a property descriptor triggers no refresh.
                return;
            }
            // Only bool properties or properties marked with UpdatePropertyGridAttribute cause a
            // refresh; other edits leave the grid as it is.
            var needRefresh = (false
                || descriptor.PropertyType == typeof(bool)
                || descriptor.Attributes.Cast<Attribute>().Any(x => x is UpdatePropertyGridAttribute)
                );
            if (needRefresh)
            {
                _changePropertyName = descriptor.Name;
                // Attached only for the duration of Refresh, so any selection change raised while
                // the grid rebuilds puts the edited row back; it is detached right after so that
                // later user clicks are not overridden.
                _propertyGrid.SelectedGridItemChanged += _propertyGrid_SelectedGridItemChanged;
                _propertyGrid.Refresh();
                _propertyGrid.SelectedGridItemChanged -= _propertyGrid_SelectedGridItemChanged;
                // Selects the row again after Refresh in case the rebuild raised no selection
                // event.
                SetSelectItem(_changePropertyName);
            }
        }

        /// <summary>
        /// PropertyGridの選択項目変更時の処理
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        [ExcludeFromCodeCoverage]
        void _propertyGrid_SelectedGridItemChanged(object s, SelectedGridItemChangedEventArgs e)
        {
            SetSelectItem(_changePropertyName);
        }

        /// <summary>
        /// 指定された項目を選択状態にする
        /// </summary>
        /// <param name="itemName"></param>
        [ExcludeFromCodeCoverage]
        private void SetSelectItem(string itemName)
        {
            //項目名の名前の項目を再取得し、選択状態にする
            EnumerateAllGridItems(_propertyGrid)
                .First(item => item.PropertyDescriptor != null && item.PropertyDescriptor.Name == itemName)
                .Select();
        }

        /// <summary>
        /// PropertyGrid内の表示項目を再帰的に列挙する
        /// </summary>
        /// <param name="pg"></param>
        /// <returns></returns>
        [ExcludeFromCodeCoverage]
        private IEnumerable<GridItem> EnumerateAllGridItems(PropertyGrid pg)
        {
            // Climbs Parent links from the selected item to the root, so the walk covers the whole
            // tree whichever row is selected.
            var root = pg.SelectedGridItem;
            while (root.Parent != null)
            {
                root = root.Parent;
            }

            foreach (var item in EnumerateAllGridItems(root))
            {
                yield return item;
            }
        }

        /// <summary>
        /// PropertyGrid内の表示項目を再帰的に列挙する
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [ExcludeFromCodeCoverage]
        private IEnumerable<GridItem> EnumerateAllGridItems(GridItem item)
        {
            // Pre-order, depth first: an item comes before its children, e.g. root, first
            // category, its properties, then the next category.
            yield return item;

            foreach (GridItem child in item.GridItems)
            {
                foreach (var descendant in EnumerateAllGridItems(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// プロパティの列挙を行います。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<DynamicPropertyDescriptor> EnumProperties()
        {
            // Only the entries that are DynamicPropertyDescriptor are yielded; any other
            // descriptor kind is skipped.
            foreach (var descriptor in Descriptors)
            {
                var dynamicPropertyDescriptor = descriptor as DynamicPropertyDescriptor;

                if (dynamicPropertyDescriptor != null)
                {
                    yield return dynamicPropertyDescriptor;
                }
            }
        }

        /// <summary>
        /// 表示対象の項目が一つでもあるかチェックします
        /// </summary>
        /// <returns></returns>
        public bool HasAnyBrowsableItem()
        {
            // False when there are no dynamic descriptors or none is browsable; Any stops at the
            // first browsable one.
            return EnumProperties().Any(s => s.IsBrowsable);
        }
    }
}
