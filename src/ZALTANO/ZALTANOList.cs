/*
 * Fills a scroll view with copies of a template element, stacking them top to bottom inside the
 * mask/content container. It scrolls back to the top whenever the list is about to be shown. Init
 * must run before SpawnItems, because it finds the container and the template.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ZALTANO
{
    [RequireComponent(typeof(ScrollRect))]
    public class ZALTANOList : ZALTANOPanel
    {
        public ZALTANOElement itemPrefab { get; private set; }
        public ScrollRect scrollRect { get; private set; }
        public List<ZALTANOElement> items { get; private set; }
        private RectTransform container;
        public override void Init()
        {
            base.Init();
            scrollRect = GetComponent<ScrollRect>();
            container = transform.FindChild("mask/content").GetComponent<RectTransform>();
            itemPrefab = container.GetChild(0).GetComponent<ZALTANOElement>();
            // OnShow runs whenever onPanelWillBeShown is raised.
            onPanelWillBeShown += OnShow;
        }

        private void OnShow()
        {
            // 1 is the top of a ScrollRect's vertical range.
            scrollRect.verticalNormalizedPosition = 1f;
        }

        public void SpawnItems(int count, System.Action<ZALTANOElement, int> onSpawnElement)
        {
            // The template is initialized first so its RectTransform is available for measuring.
            itemPrefab.Init();
            float h = itemPrefab.rectTransform.rect.height;
            // Content height fits all rows; 5 rows of height 40 make it 200 tall.
            container.sizeDelta = new Vector2(container.sizeDelta.x, h * count);

            float xPos = itemPrefab.rectTransform.anchoredPosition.x;
            if (items != null) foreach (ZALTANOElement item in items) Destroy(item.gameObject);
            items = new List<ZALTANOElement>(count);
            for (int i = 0; i < count; i++)
            {
                ZALTANOElement instance = Instantiate(itemPrefab);
                instance.gameObject.SetActive(true);
                instance.Init();
                RectTransform r = instance.rectTransform;
                r.SetParent(container);
                r.localScale = new Vector3(1, 1, 1);
                r.sizeDelta = itemPrefab.rectTransform.sizeDelta;
                // Rows go down from y 0 one row height at a time: 0, -40, -80 for height 40.
                r.anchoredPosition = new Vector2(xPos, -h * i);
                items.Add(instance);
                onSpawnElement(instance, i);
            }
            // The template is hidden so only the spawned rows show.
            itemPrefab.gameObject.SetActive(false);
        }
    }
}
