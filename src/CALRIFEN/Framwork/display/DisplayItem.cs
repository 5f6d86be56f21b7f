/*
 * Models a display tree apart from Unity objects. DisplayItem carries a data value of type T, a
 * name and a reference to its parent list, and DisplayList is itself an item holding ordered
 * children, so lists can nest. A child gets its parent set when it is passed to addChild, and
 * lookups go by position or by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


namespace CALRIFEN.Framwork.display
{
    /// <summary>
    /// 显示对象数据
    /// </summary>
    public class DisplayData
    {
        public Vector3 position;

        public DisplayData()
        {
            // A new DisplayData starts at the origin (0, 0, 0).
            position = new Vector3();
        }
    }

    /// <summary>
    /// 显示列表元素
    /// </summary>
    public class DisplayItem<T> where T : new()
    {
        /** 数据对象 */
        protected T data;
        /** 显示对象名称 */
        protected string name;
        /** 父显示列表 */
        protected DisplayList<T> parent;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DisplayItem()
        {
            this.name = string.Empty;
            this.parent = null;
            // The new() constraint on T exists for this line: an item built without data gets a
            // fresh default T.
            this.data = new T();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DisplayItem(T data)
        {
            // Here name is left null rather than empty, so getChildByName("") will not find items
            // made this way.
            this.parent = null;
            this.data = data;
        }

        /// <summary>
        /// 获取数据对象
        /// </summary>
        public T getData()
        {
            return data;
        }

        /// <summary>
        /// 设置数据对象
        /// <para>data: 数据对象</para>
        /// </summary>
        public void setData(T data)
        {
            this.data = data;
        }

        /// <summary>
        /// 获取显示对象名称
        /// </summary>
        public string getName()
        {
            return name;
        }

        /// <summary>
        /// 设置显示对象名称
        /// <para>name: 显示对象名称</para>
        /// </summary>
        public void setName(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// 获取父显示列表
        /// </summary>
        public DisplayList<T> getParent()
        {
            return parent;
        }

        /// <summary>
        /// 设置父显示列表
        /// <para>parent:父显示列表</para>
        /// </summary>
        public void setParent(DisplayList<T> parent)
        {
            // Only stores the reference; it does not add the item to that list's children, which
            // addChild does.
            this.parent = parent;
        }
    }

    /// <summary>
    /// 显示列表
    /// </summary>
    public class DisplayList<T> : DisplayItem<T> where T : new() 
    {
        /** 子显示元素列表 */
        private List<DisplayItem<T>> children;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DisplayList()
        {
            this.children = new List<DisplayItem<T>>();
        }

        /// <summary>
        /// 添加显示子元素
        /// <para> item: 显示列表</para>
        /// </summary>
        public void addChild(DisplayItem<T> item)
        {
            // There is no duplicate or previous-parent check. An item added twice appears twice,
            // and an item taken from another list stays in that list's children while its parent
            // now points here.
            children.Add(item);
            item.setParent(this);
        }

        /// <summary>
        /// 获取索引号显示对象
        /// </summary>
        public DisplayItem<T> getChildIndex(int index)
        {
            // Indices from Count upward give null; with three children, index 3 returns null.
            if (index < children.Count)
            {
                return children[index];
            }

            return null;
        }

        /// <summary>
        /// 获取名称显示对象
        /// </summary>
        /// <param name="name">显示对象名称</param>
        /// <returns></returns>
        public DisplayItem<T> getChildByName(string name)
        {
            // Linear scan using ordinal string equality; when names repeat, the earliest added
            // child wins.
            for (int i = 0; i < children.Count; i++)
            {
                if (children[i].getName() == name)
                {
                    return children[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 显示子元素个数
        /// </summary>
        public int getNumChildren()
        {
            return children.Count;
        }
    }
}
