/*
 * Before showing, enters its panel in default mode, or from the treasure id passed as the message.
 */
using UnityEngine;

public class ConstellationPanelDialog : HanazukiDialog {

	public ConstellationPanel Panel;

	public override void Show (object message) {
		if(message == null) {
			Panel.EnterDefault();
		} else {
			Panel.OnConstellationEnterFromTreasure(message.ToString());
		}

		base.Show (message);
	}
}
