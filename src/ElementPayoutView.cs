using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// The score shown where elements clear. It pops up, rises and hides itself, which frees it for
/// ElementPayoutPool. Its size follows the grid it sits in (GRID_SCALE).
/// </summary>
public class ElementPayoutView : MonoBehaviour
{
    public TextMeshProUGUI txtAmount;

    public void ShowAmount(int amount, Vector3 position)
    {
        txtAmount.text = amount.ToString();
        transform.position = position;
        transform.localScale = Vector3.zero;
        // Drawn above the elements of the grid.
        transform.SetAsLastSibling();
        gameObject.SetActive(true);

        DOTween.Sequence()
            .Append(transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack))
            .Append(transform.DOLocalMoveY(transform.localPosition.y + 30f, 0.5f))
            .AppendCallback(() => gameObject.SetActive(false))
            .Play();
    }
}
