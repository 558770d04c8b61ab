/*
 * A Form whose layout is handled by an AutoSizeLayoutEngine wrapping a LayoutContainer page.
 * SetPage creates the engine once, then retargets it, and makes this form the page's Host. A null
 * page drops the engine, so LayoutEngine falls back to the base engine. The default constructors
 * supply a vertical FlowLayout.
 */
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Annotations;

namespace App.Controls2;

public class PageForm : Form, ContainerBinding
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

	public PageForm(LayoutContainer page)
	{
		SetPage(page);
	}

	public PageForm(LayoutDirection direction)
		: this(new FlowLayout(direction))
	{
	}

	public PageForm()
		: this(LayoutDirection.Vertical)
	{
	}
}
