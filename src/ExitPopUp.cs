/*
 * A Unity dialog that shows one of three button layouts (exit confirmation, file-log choice,
 * timeout notice) under a shared title label, hides itself when a button is used and reports
 * through a stored callback. The file-log layout keeps its data and a flag until a save button
 * clears it, and while that flag is set Close hides the dialog without calling back.
 */
using UnityEngine;

public class ExitPopUp : AbstractDialog {
    private CloseDialog mCloseDialog;
	
	public GameObject btnConfirmExit;
	public GameObject btnCloseExit;
	public UILabel lblTile;
	
	public GameObject btnSaveCurrentFileLog;
	public GameObject btnSaveFileLogServer;
	
	public GameObject btnConfirmTimeOut;
	
	/// <summary>
	/// Set when the file-log layout is shown and cleared by either save handler; Close reads it to
	/// decide whether to call back.
	/// </summary>
	private bool activepreviousFilelog;
	private string sdata;

	private void Awake()
	{
		// Starts hidden; setActive is what shows it.
		this.gameObject.SetActive(false);
		
	}


	public override void setActive(bool popUp, TypeExitPopUp tpopUp, string text = "",string data = "")
	{
		if(tpopUp == TypeExitPopUp.ExitPopUp)
		{
			btnConfirmExit.SetActive(true);
			btnCloseExit.SetActive(true);
			
			btnSaveCurrentFileLog.SetActive(false);
			btnSaveFileLogServer.SetActive(false);
			
			btnConfirmTimeOut.SetActive(false);
			
			lblTile.text = text;
		}else if(tpopUp == TypeExitPopUp.FileLogPopUp)
		{
			btnSaveCurrentFileLog.SetActive(true);
			btnSaveFileLogServer.SetActive(true);
			
			btnConfirmExit.SetActive(false);
			btnCloseExit.SetActive(false);
			
			btnConfirmTimeOut.SetActive(false);
			
			lblTile.text = text;
			
			sdata = data;
			activepreviousFilelog = true;
			
		}else
		{
			// Any other type, including TimeOutJusApi, shows only the timeout button.
			btnSaveCurrentFileLog.SetActive(false);
			btnSaveFileLogServer.SetActive(false);
			
			btnConfirmExit.SetActive(false);
			btnCloseExit.SetActive(false);
			
			btnConfirmTimeOut.SetActive(true);
			
			lblTile.text = text;
		}
		setActive(popUp);	
	}
	
	public override void setActive(bool isActive) {
		gameObject.SetActive(isActive);
		// The base-class collider is switched on and off together with the object.
		Bcollider.enabled = isActive;
    }
    
    public override void setDelegate(CloseDialog CloseDialogCallBack = null) {
        mCloseDialog = CloseDialogCallBack;
	}

	public override void Close(){
        if (!activepreviousFilelog)
        {
            setActive(false);
            if (mCloseDialog != null)
            {
                mCloseDialog(TypeExitPopUp.ExitPopUp, false);
            }
        }
        else {
            setActive(false);
        }
	}

	public override void Confirm(){
		Application.Quit ();
	}
	
	public void SaveCurrentFile(){
        activepreviousFilelog = false;
		// The second argument tells FileLog which choice was made: true here, false in
		// SaveFileLogServer, and the callback flag matches it.
		FileLog.Instance.SceltaFileLog(sdata,true);
		setActive(false);
		if(mCloseDialog != null){
			mCloseDialog(TypeExitPopUp.FileLogPopUp, true);
		}
    }
	
	public void SaveFileLogServer(){
        activepreviousFilelog = false;
		FileLog.Instance.SceltaFileLog(sdata,false);
		setActive(false);
		if(mCloseDialog != null){
			mCloseDialog(TypeExitPopUp.FileLogPopUp, false);
		}
    }
	
	public void ConfirmTimeOut()
	{
		setActive(false);
		if(mCloseDialog != null){
			mCloseDialog(TypeExitPopUp.TimeOutJusApi, false);
		}
	}
}
