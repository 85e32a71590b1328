// Stand-in for NGUI 3's UILabel (its text, BBCode tags kept as written; nothing is drawn).
public class UILabel : UIWidget
{
	public string text = "";
}
