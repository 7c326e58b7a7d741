/*
 * Base dialog type whose methods are all empty virtuals, so managers can call any of them on an
 * AbstractDialog field and only the overrides in a subclass take effect.
 */
using System;
using UnityEngine;

public abstract class AbstractDialog : MonoBehaviour {

    /// <summary>
    /// Signature of the close callback that a dialog hands back to its owner.
    /// </summary>
    public delegate void CloseDialog(TypeExitPopUp type, bool isOverWrite = false);

    public BoxCollider Bcollider;
	
    public virtual void setActive(bool isTrue)
    {

    }
    public virtual void setActive(bool popUp,TypeExitPopUp tpopUp, String text="", String data="")
    { 
    
    }
    public virtual void setActive(bool popUp, String text, String data)
    {

    }
	public virtual void setDelegate(CloseDialog callback = null)
    {

    }
    
    public virtual void setMessage(string title, string body)
    {
       
    }
	public virtual  void Close()
    {
        
    }

    public virtual void Confirm()
    {

    }

    public virtual void Cancel()
    {

    }
}
