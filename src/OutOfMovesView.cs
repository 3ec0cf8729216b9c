/*
 * Out-of-moves popup that offers extra moves for a price. It shows the gem meter while open and
 * hides it on every hide. Close opens the level-failed popup, and Play On asks the model for more
 * moves.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public sealed class OutOfMovesView : PopupView
{
    public TextMeshProUGUI txtPrice;

    [Inject]
    public PopupCommand popupCommand { get; set; }

    [Inject]
    public ModelInterface modelInterface { get; set; }

    public void Show(int price)
    {
        SetGemMeterVisible(true);
        txtPrice.text = price.ToString();
        base.Show(null);
    }

    public override void Hide(TweenCallback callback = null)
    {
        SetGemMeterVisible(false);
        base.Hide(callback);
    }

    public void OnClose()
    {
        popupCommand.Execute(PopupType.LEVEL_FAILED);
        Hide(null);
    }

    public void OnPlayOn()
    {
        modelInterface.addMoves();
    }

    /// <summary>
    /// Needs a RectTransform parent and a child named Illustration. The illustration is shown when
    /// the parent is taller than wide and hidden when it is wider; a square parent leaves it as it
    /// was.
    /// </summary>
    public override void AdjustLayout()
    {
        RectTransform parentRT = this.transform.parent.GetComponent<RectTransform>();
        float width = parentRT.rect.width;
        float height = parentRT.rect.height;
        GameObject illustration = this.transform.Find("Illustration").gameObject;
        if (width < height)
        {
            illustration.SetActive(true);
        }
        else if (width > height)
        {
            illustration.SetActive(false);
        }
        base.AdjustLayout();
    }
}
