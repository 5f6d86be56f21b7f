// Stand-in for the LoopScrollRect package: keeps one cell per index below totalCount under its
// content, cloned from a cell template, and sends each cell ScrollCellIndex(idx). Nothing scrolls.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : UIBehaviour
    {
        public int totalCount;

        public GameObject cellTemplate;

        public Transform content;

        readonly List<GameObject> cells = new List<GameObject>();

        void Awake()
        {
            if (cellTemplate != null)
            {
                cellTemplate.SetActive(false);
            }
        }

        void LateUpdate()
        {
            if (cells.Count != totalCount)
            {
                RefreshCells();
            }
        }

        /// <summary>Makes the cells match totalCount and sends every cell its index again.</summary>
        public void RefreshCells()
        {
            cells.RemoveAll(c => c == null);
            while (cells.Count > totalCount && cells.Count > 0)
            {
                Destroy(cells[cells.Count - 1]);
                cells.RemoveAt(cells.Count - 1);
            }
            while (cells.Count < totalCount)
            {
                GameObject cell = Instantiate(cellTemplate);
                cell.transform.SetParent(content != null ? content : transform, false);
                cell.name = cellTemplate.name + cells.Count;
                cell.SetActive(true);
                cells.Add(cell);
            }
            for (int i = 0; i < cells.Count; i++)
            {
                cells[i].SendMessage("ScrollCellIndex", i);
            }
        }

        public void ClearCells()
        {
            totalCount = 0;
            RefreshCells();
        }
    }

    public class LoopHorizontalScrollRect : LoopScrollRect { }

    public class LoopVerticalScrollRect : LoopScrollRect { }
}
