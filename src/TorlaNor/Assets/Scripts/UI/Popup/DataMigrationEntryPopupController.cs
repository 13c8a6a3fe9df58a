/*
 * Shows a serial code that the player can copy to the clipboard or send by mail, in either a
 * data-migration or a coupon-site form. OnSet fills the code, the form type, an optional label and
 * an optional callback, and binds the yes button to onClickOk. The form type chosen there changes
 * the title, the copy format and the mail text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;

public class DataMigrationEntryPopupController : CommonPopupController
{
	[SerializeField]
	protected UIInput m_Code;

    [SerializeField]
    protected UILabel m_CodeLabel;

    public enum MailType
    {
        DataMig,
        CouponSite,
    }
    /// <summary>
    /// Which form the popup shows; OnSet sets it to DataMig unless a "Type" entry says otherwise.
    /// </summary>
    protected MailType m_Type;

	protected Action<int> onFinish;

	protected override void Start()
	{
		base.Start();
	}

	public override void OnSet(object data)
	{
        Init();

		// Only "Code" is required; "Type", "Label" and "Callback" are each checked before use.
		Dictionary<string, object> dicData = data as Dictionary<string, object>;

		string code = dicData[ "Code" ] as string;
		m_Code.value = code;

        m_Type = MailType.DataMig;

        if( dicData.ContainsKey( "Type" ))
        {
            // Only a boxed int gives a value here; any other object leaves the DataMig default.
            int? hType = dicData["Type"] as int?;
            if( hType != null )
                m_Type = (MailType)hType;
        }

        // Only the coupon form replaces the title and content; DataMig keeps the texts already set
        // on the popup.
        switch (m_Type)
        {
        case MailType.CouponSite:
            m_Title.text = Solnelix.SR.CouponViewCodeTitle;
            m_Content.text = Solnelix.SR.CouponViewCodeMsg;
            break;
        }

        if( dicData.ContainsKey( "Label" ))
        {
            m_CodeLabel.text = dicData[ "Label" ] as string;
        }

        if( dicData.ContainsKey( "Callback" ))
        {
            onFinish = dicData[ "Callback" ] as Action<int>;
        }

		// onClickOk is virtual, so a subclass override is what the yes button runs.
		m_YesCallback = new Action(onClickOk);
	}

	protected virtual void onClickOk()
	{
		// Reports 0 to the caller; without a "Callback" entry nothing is called.
		if (onFinish != null)
			onFinish (0);
	}

	public void OnCopyClick()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
		// Data-migration copies get a "Serial No." prefix, for example "Serial No.ABC"; coupon
		// copies are the bare code.
		string strformat = "Serial No.{0}";
        if (m_Type == MailType.CouponSite)
            strformat = "{0}";

		string content = string.Format (strformat, m_Code.value);
		Utilities.CopyToClipboard (content);
	}

	public void OnMailClick()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
		string to = string.Empty;
        string subject = Solnelix.SR.BetaSerialMailTitle;
		// The player's user code goes into the mail body with the serial code for both forms.
		int code = ProfileModel.Instance.CurrentPlayer.BasicInfo.UserCode;
		string body = Solnelix.SR.BetaSerialMailMsg(code.ToString(),m_Code.value);

        switch (m_Type)
        {
        case MailType.CouponSite:
            subject = Solnelix.SR.CouponSerialMailTitle;
            body = string.Format(Solnelix.SR.CouponSerialMailMsg, code.ToString(), m_Code.value);
            break;
        }

		Utilities.CreateMail(to,subject,body);
	}

}
