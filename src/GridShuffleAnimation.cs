/*
 * Animates a board shuffle in two phases on the grid view's element views. PlayStart lifts the
 * given elements into the air and gathers them at the world origin; PlayFinish sends each element
 * to the world position of its new holder. Both run their moves in parallel and call onComplete
 * once the whole sequence ends.
 */
using DG.Tweening;
using System.Collections.Generic;

public sealed class GridShuffleAnimation {
    private const float TWEEN_DURATION = ViewConstant.GRID_SHUFFLE_ANIMATION_DURATION;

    private GridView gridView;

    public GridShuffleAnimation(GridView gridView) {
        this.gridView = gridView;
    }

    public void PlayFinish(IEnumerable<ElementData> elementGroup, TweenCallback onComplete) {
        if(gridView != null) {
            Sequence sequence = DOTween.Sequence();
            // With no grid view neither method builds a sequence, so onComplete is never called.
            sequence.OnComplete(onComplete);

            foreach(ElementData elementData in elementGroup) {
                ElementViewAbstract element = gridView.GetElementView(elementData.token);
                if(element != null && element.transform != null) {
                    var targetPosition = gridView.convertToPosition(elementData.Holder);
                    // Join runs this move alongside the others; the per-element callback records
                    // the new holder on the view only when it arrives.
                    sequence.Join(element.transform.DOMove(targetPosition, TWEEN_DURATION)
                        .OnComplete(() => element.UpdateLocation(elementData.Holder)));
                }  
            }

            sequence.Play();
        }        
    }

    public void PlayStart(IEnumerable<Token> tokenGroup, TweenCallback onComplete) {
        if(gridView != null) {
            Sequence sequence = DOTween.Sequence();
            sequence.OnComplete(onComplete);

            foreach(Token token in tokenGroup) {
                ElementViewAbstract element = gridView.GetElementView(token);
                if(element != null && element.transform != null) {                    
                    element.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
                    sequence.Join(element.transform.DOMove(UnityEngine.Vector3.zero, TWEEN_DURATION));
                }
            }

            sequence.Play();
        }
    }
}
