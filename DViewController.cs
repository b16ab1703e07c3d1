/*
 * Base class for screens: on Start it adds a DView, lets the subclass build its UI in CreateGUI,
 * initialises the view and then hides it, so every screen stays hidden until Show is called.
 * Update forwards to UpdateGUI each frame.
 */
using UnityEngine;


public class DViewController : MonoBehaviour
{

    protected bool visible;
    public bool Visible { get { return visible; } }

    protected DView view;

    public DSys dSys { get { return DSys.Instance; } }

    void Start()
    {
        // Makes this controller DGUI's current view before its UI is built.
        DGUI.currentView = this;
        view = gameObject.AddComponent<DView>();
        CreateGUI();
        InitGUI();

        Hide();
    }

    void Update()
    {
        UpdateGUI();
    }

    private void InitGUI()
    {
        view.Init();
    }


    public virtual void CreateGUI()
    {

    }

    public virtual void UpdateGUI()
    {

    }

    public virtual void OnLoad()
    {

    }

    public virtual void OnShow()
    {

    }

    public virtual void OnHide()
    {

    }

    public virtual void Show()
    {
        // The flag is set before UpdateVisibility reads it, and OnShow runs last.
        visible = true;
        view.UpdateVisibility();
        OnShow();
    }

    public virtual void Hide()
    {
        visible = false;
        view.UpdateVisibility();
        OnHide();
    }

}
