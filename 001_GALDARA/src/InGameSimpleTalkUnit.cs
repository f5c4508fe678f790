/*
 * Shows one speech bubble, using the left or right bubble sprite by the side given and setting its
 * text from a message key.
 */
using UnityEngine;
using UnityEngine.UI;
using GALDARA.Jalvirio.Core;

public class InGameSimpleTalkUnit : MonoBehaviour
{
	[SerializeField]
	private Sprite leftTalkMessageSprite;
	
	[SerializeField]
	private Sprite rightTalkMessageSprite;

	[SerializeField]
	private Image talkSpriteImage;
	
	[SerializeField]
	private UiAutoReplaceText talkMessageText;

	public void SetUp(MessageType messageType, bool isTalkLeft)
	{
		if (isTalkLeft)
		{
			this.talkSpriteImage.sprite = this.leftTalkMessageSprite;
		}
		else
		{
			this.talkSpriteImage.sprite = this.rightTalkMessageSprite;
		}

		this.talkMessageText.ChangeTextByKey(messageType);
	}
}
