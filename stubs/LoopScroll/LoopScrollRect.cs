// Stands in for the game's fork of the LoopScrollRect library (a scroll list that builds its cells through a data source).
namespace UnityEngine.UI
{
	/// <summary>Makes, binds and takes back the cells of a loop scroll.</summary>
	public abstract class LoopScrollDataSource
	{
		protected string _pool_name;

		public abstract int total_count();
		public abstract void ProvideData(Transform transform, int idx);
		public abstract RectTransform instantiate_object(int idx, RectTransform parent);
		public abstract void return_object(Transform item);
	}

	/// <summary>
	/// Holds every cell of its data source under content (there is no viewport to cull by) and
	/// scrolls content so that a cell comes to its left edge.
	/// </summary>
	public class LoopScrollRect : MonoBehaviour
	{
		public RectTransform content;

		LoopScrollDataSource m_dataSource;
		float m_target, m_speed;

		public LoopScrollDataSource dataSource { get { return m_dataSource; } }

		public void set_data_source(LoopScrollDataSource source) { m_dataSource = source; }

		/// <summary>Returns the current cells and builds them all again, the last one at offset from the end.</summary>
		public void RefillCellsFromEnd(int offset = 0)
		{
			for (int i = content.childCount - 1; i >= 0; i--)
				m_dataSource.return_object(content.GetChild(i));
			int count = m_dataSource.total_count() - offset;
			for (int i = 0; i < count; i++)
				m_dataSource.instantiate_object(i, content);
			m_speed = 0f;
			content.localPosition = new Vector3(-CellOffset(count - 1), content.localPosition.y, content.localPosition.z);
		}

		/// <summary>Moves content at speed units a second until the cell at index is at the left edge.</summary>
		public void ScrollToCell(int index, float speed)
		{
			if (index < 0 || index >= content.childCount) return;
			m_target = -CellOffset(index);
			m_speed = speed;
		}

		float CellOffset(int index)
		{
			var layout = content.GetComponent<HorizontalLayoutGroup>();
			float x = 0f;
			for (int i = 0; i < index && i < content.childCount; i++)
			{
				Transform cell = content.GetChild(i);
				x += ((RectTransform)cell).sizeDelta.x * cell.localScale.x + (layout != null ? layout.spacing : 0f);
			}
			return x;
		}

		void Update()
		{
			if (m_speed <= 0f) return;
			Vector3 p = content.localPosition;
			float step = m_speed * Time.deltaTime;
			if (System.Math.Abs(m_target - p.x) <= step) { p.x = m_target; m_speed = 0f; }
			else p.x += m_target > p.x ? step : -step;
			content.localPosition = p;
		}
	}

	public class LoopHorizontalScrollRect : LoopScrollRect { }
}
