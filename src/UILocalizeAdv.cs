/*
 * After the base lookup, takes the label text, or the input's default text when the label belongs
 * to a UIInput, adds preconcat and concat, fills format slots from formatParams, optionally
 * upper-cases, and writes back to the same place; concat precedes formatting, so its slots are
 * filled too.
 */
using UnityEngine;

public class UILocalizeAdv : UILocalize {

	public bool capitalize;
	public string concat;
	public string preconcat;
	
	public string[] formatParams;
	
	public override void Localize() {
		base.Localize();
	
		UIWidget w = GetComponent<UIWidget>();
		UILabel l = w as UILabel;
		
		if (l == null) 
			return;
		
		string result = l.text;
		UIInput input = NGUITools.FindInParents<UIInput>(l.gameObject);
		if (input != null && input.label == l) {
			result = input.defaultText;
		} else {
			result = l.text;
		}
		
		if (!string.IsNullOrEmpty(preconcat))
			result = preconcat + result;
		if (!string.IsNullOrEmpty(concat))
			result += concat;
		if (formatParams.Length > 0)
			result = string.Format(result, formatParams);
		if (capitalize)
			result = result.ToUpper();
		
		if (input != null && input.label == l) {
			input.defaultText = result;
		} else {
			l.text = result;
		}
	}
}
