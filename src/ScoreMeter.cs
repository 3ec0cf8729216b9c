/*
 * Scores matches and single elements, adds the points to the injected player score, and notifies
 * the view of the new total and of a payout at a board position. A history sums points per element
 * token. A separate token set pays each element for clearing at most once until clear resets both.
 * Match scoring sums the element scores, then places the payout at the matched cell with the
 * greatest Stated value, centered along odd-length straight lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class ScoreMeter {
	private const int SCORE_BASE = 10;
	private const int SCORE_SPECIAL = 50;
    private const int SCORE_CLAM_PEARL = 15;
    private const int SCORE_HIT_COLOR_FLOWER = SCORE_SPECIAL;
    private const int SCORE_CLEARING_COLOR_FLOWER = 200;
    private const int SCORE_HIT_CHARGING_FLOWER = 30;
    private const int SCORE_CLEARING_CHARGING_FLOWER = 150;
    private const int SCORE_CLEARING_TURTLE = 500;
    private const int SCORE_CLEARING_FRUIT_PLATE = 300;
    private const int SCORE_CLEARING_STONE_ROCK = 100;

    [Inject(PlayerAssetType.SCORE)]
	public IPlayerAsset playerScore { get; set; }
	[Inject]
	public ViewInterface viewInterface { get; set; }

    private static int SCORE_ZERO = 0;
    private ScoreHistory scoreHistory;
    /// <summary>
    /// Tokens already paid for a clear; when HashSet.Add returns false, a second clearing payout is
    /// blocked.
    /// </summary>
    private HashSet<Token> clearedTokens = new HashSet<Token>();

    public ScoreMeter() {
		this.scoreHistory = new ScoreHistory ();
	}

    public bool isScored(IElement element) {
        return this.scoreHistory.ContainsKey(element.Token);
    }

    private void logScore(IElement element, int score) {
        // Zero scores are not logged, so isScored stays false for elements that earned nothing.
        if (score > SCORE_ZERO) {
            int sum = 0;
            this.scoreHistory.TryGetValue(element.Token, out sum);
            sum += score;
            this.scoreHistory[element.Token] = sum;
        }
    }

	public void clear() {
		this.scoreHistory.Clear ();
		this.clearedTokens.Clear ();
	}

	public void score(ElementMatches elementMatches) {
		int score = this.setScore (elementMatches);
		// The sum is built first, which marks every matched element as cleared even though only
		// one combined payout is shown.
		if (score > SCORE_ZERO && elementMatches != null && elementMatches.Success) {
			ElementDescriptor descriptor = elementMatches[0].Descriptor;
			CellRC rcMatched = elementMatches.OrderBy(e=>e.Stated).Last().RC;

			// center the payout position along the match line
			int average;
			// For example, a vertical match at rows 2, 3 and 4 moves the payout to row 3. Averages
			// truncate, so rows 2, 3 and 5 also give 3. Even counts and other shapes keep the
			// chosen cell.
			if (elementMatches.Count % 2 != 0) {
				switch (elementMatches.Shape) {
				case MatchShape.VERTICAL:
					average = (int)elementMatches.Select (e => e.RC.row).Average (); // get row
					rcMatched.row = average;
					break;
				case MatchShape.HORIZONTAL:
					average = (int)elementMatches.Select (e => e.RC.column).Average (); // get column
					rcMatched.column = average;
					break;
				default:
					average = 0;
					break;
				}
			}

            this.addTotalScore(score, descriptor, rcMatched);
		}
	}

    public void score(IElement element, bool isClearing = true) {
        int score = this.setScore(element, isClearing);
        if (score > SCORE_ZERO && element != null) {
            // Single-element payouts carry the element's size, which match payouts leave null.
            this.addTotalScore(score, element.Descriptor, element.LastHolder.rc, element.Size);
        }
    }

    private bool addTotalScore(int amount, ElementDescriptor elementDescriptor, CellRC position, ElementSize? elementSize = null) {
        if (amount > SCORE_ZERO) {
            // The view receives the new running total first, then this payout amount at its
            // position.
            playerScore.increase(amount);
            viewInterface.onScoreChanged(playerScore.Amount);

            viewInterface.onElementPayout(amount, elementDescriptor, position, elementSize);
        }
        return amount > SCORE_ZERO;
    }

	private int setScore(ElementMatches elementMatches) {
		int score = SCORE_ZERO;
		if (elementMatches != null && elementMatches.Success) {
			foreach (var element in elementMatches) {
				score += this.setScore (element, true);
			}
		}
		return score;
	}

    /// <summary>
    /// A hit always scores. A clear scores only if the element has never been cleared before. Boosters
    /// and simple elements give a flat base score.
    /// </summary>
    private int setScore(IElement element, bool isClearing = true) {
        int score = SCORE_ZERO;
        if (element != null) {
            // The token is recorded even when the cast score is zero, so a later clear of that
            // element earns nothing.
            if (!isClearing || this.clearedTokens.Add (element.Token)) {
                // This flat 10 also applies to hits, whereas castScore gives most types nothing on
                // a hit.
                if (element as IBoostable != null || element as ElementSimpleAbstract != null) {
                    score = SCORE_BASE;
                } else {
                    score = this.castScore (element.Type, isClearing);
                }
                this.logScore (element, score);
            }
        }
        return score;
    }

    private int castScore(ElementType elementType, bool isClearing) {
        int score = SCORE_ZERO;
        switch (elementType) {
            case ElementType.BEE : 
                score = isClearing? SCORE_BASE: SCORE_ZERO; break;
            case ElementType.BLOCKER_COCOS : 
            case ElementType.BLOCKER_BUSH : 
            case ElementType.BLOCKER_STONE : 
            case ElementType.JELLY : 
            case ElementType.CHARGING_CRYSTAL : 
            case ElementType.BEE_HONEY :
                // These types earn 50 whether they are hit or cleared.
                score = isClearing? SCORE_SPECIAL: SCORE_SPECIAL; break;
            case ElementType.CLAM_PEARL : 
                score = isClearing? SCORE_CLAM_PEARL: SCORE_ZERO; break;
            case ElementType.BLOCKER_CHARGING_FLOWER : 
                score = isClearing? SCORE_CLEARING_CHARGING_FLOWER: SCORE_HIT_CHARGING_FLOWER; break;
            case ElementType.COLOR_FLOWER : 
                // For example, a color flower earns 50 on a hit and 200 on clearing, and a
                // charging flower earns 30 and 150.
                score = isClearing? SCORE_CLEARING_COLOR_FLOWER: SCORE_HIT_COLOR_FLOWER; break;
            case ElementType.SINKER_TURTLE :
            case ElementType.SINKER_SNAIL : 
                score = isClearing? SCORE_CLEARING_TURTLE: SCORE_ZERO; break;
            case ElementType.FRUIT_PLATE : 
                score = isClearing? SCORE_CLEARING_FRUIT_PLATE: SCORE_ZERO; break;
            case ElementType.STONE_ROCK : 
                score = isClearing? SCORE_CLEARING_STONE_ROCK: SCORE_ZERO; break;
            // Any unlisted type earns 10 on clear and nothing on a hit.
            default: 
                score = isClearing? SCORE_BASE: SCORE_ZERO; break;
        }
        return score;
    }

    private class ScoreHistory : Dictionary<Token, int> {
	}
}
