/*
 * A TabPage whose layout is handled by an AutoSizeLayoutEngine wrapping a LayoutContainer page.
 * The engine is created once and retargeted on later SetPage calls, and this tab becomes the
 * page's Host. A null page drops the engine, and the tab returns to its base layout.
 */
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Annotations;

namespace App.Controls2;

public class PageTab : TabPage, ContainerBinding
{
	private AutoSizeLayoutEngine layoutEngine;

	public LayoutContainer GetPage()
	{
		return layoutEngine?.Container;
	}

	public void SetPage(LayoutContainer page)
	{
		if (page == null)
		{
			layoutEngine = null;
			return;
		}
		if (layoutEngine == null)
		{
			layoutEngine = new AutoSizeLayoutEngine(page);
		}
		else
		{
			layoutEngine.Container = page;
		}
		page.Host = this;
	}

	public override LayoutEngine LayoutEngine => layoutEngine ?? base.LayoutEngine;

	public PageTab(LayoutContainer page)
	{
		SetPage(page);
	}

	public PageTab(LayoutDirection direction = LayoutDirection.Vertical)
		: this(new FlowLayout(direction))
	{
	}
}
