/*
 * Shows a data-migration confirmation with the player's score records and the migration code. It
 * fills its own fields rather than calling the entry popup's OnSet, and its OK handler does
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;

public class DataMigrationConfirmPopupController : DataMigrationEntryPopupController
{
	[SerializeField]
	private  List<RecordScoreBase> m_Record;

	protected override void Start()
	{
		base.Start();
	}

	public override void OnSet(object data)
	{
		// Backkeyを無効に設定する
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		GlobalUIController.Instance.EnableBackKey = false;
        
		
		// "Record" and "Code" must exist; a list that is not of the expected type skips the
		// records.
		Dictionary<string, object> dicData = data as Dictionary<string, object>;
		var record =  dicData[ "Record" ] as List<RecordScoreData>;
		if( record != null )
		{
			// Pairs serialized record widgets with data by position and fills only as many as both
			// lists contain.
			for( int i =0; i < m_Record.Count ; i ++)
			{	
				if (i < record.Count)
					m_Record[i].SetData(record[i]);
			}
		}
		
		string code = dicData[ "Code" ] as string;
		m_Code.value = code;

		// Binds the yes button to this class's empty override, so no finish callback runs.
		m_YesCallback = new Action(onClickOk);
	}

	protected override void onClickOk()
	{
		
	}
}
