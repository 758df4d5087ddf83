/*
 * Pop-up panel that starts with its content scaled to zero and loads its assets through the base
 * class. Once the assets are loaded, it grows the content to full size over one second with an
 * opening sound. Clicking the close button runs BeforeCloseAction, then close shrinks the content
 * with a closing sound before OnCloseAction and destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BasePopManager : BaseSceneManager
{
    public Transform content;
    public Button closeBtn;

    protected override void Start()
    {
        if (this.closeBtn != null)
        {
            this.closeBtn.onClick.AddListener(OnCloseClicked);
        }
        if (this.content != null)
        {
            this.content.localScale = Vector3.zero;
        }
        
        SetAllAssets();
    }

    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        if (this.content != null)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
            this.content.DOScale(Vector3.one, 1f).OnComplete(AfterAnimation);
        }
    }

    protected virtual void AfterAnimation()
    {

    }

    void OnCloseClicked()
    {
        BeforeCloseAction();
        close();
    }

    protected virtual void BeforeCloseAction()
    {

    }

    protected void close()
    {
        if (this.closeBtn != null)
        {
            // A disabled Button component no longer takes clicks, so a second close cannot start
            // while the shrink tween runs.
            this.closeBtn.enabled = false;
        }
        if (this.content != null)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
            this.content.DOScale(Vector3.zero, 1f).OnComplete(() =>
            {
                OnCloseAction();
                Destroy(this.gameObject);
            });
        }
        else
        {
            OnCloseAction();
            Destroy(this.gameObject);
        }

    }

    protected virtual void OnCloseAction()
    {

    }
}
