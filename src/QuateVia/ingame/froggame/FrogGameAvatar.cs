/*
 * Plays an animated reaction on a child Animator each time the item behaviour raises Answered,
 * firing the Correct or Wrong trigger and, on one answer in four, with SmallReaction turned off.
 */
using UnityEngine;

namespace QuateVia.ingame.froggame
{
    public class FrogGameAvatar : MonoBehaviour
    {
        [SerializeField] private FrogGameItemBehaviour itemBehaviour;

        private static readonly int CORRECT = Animator.StringToHash("Correct");
        private static readonly int WRONG = Animator.StringToHash("Wrong");
        private static readonly int SMALL = Animator.StringToHash("SmallReaction");

        private Animator animator;

        private void Start()
        {
            animator = GetComponentInChildren<Animator>();
            animator.SetBool(SMALL, true);
        }

        public void CharacterReaction(bool answerCorrect)
        {
            // Integer Random.Range excludes its upper bound, so the roll is 0 to 3, and only 0
            // clears SmallReaction.
            var reactionRoll = Random.Range(0, 4);
            animator.SetBool(SMALL, true);
            if (reactionRoll == 0) animator.SetBool(SMALL, false);
            var reaction = answerCorrect ? CORRECT : WRONG;
            // Clears the other trigger, still pending from an earlier answer, before firing this one.
            animator.ResetTrigger(answerCorrect ? WRONG : CORRECT);
            animator.SetTrigger(reaction);
        }

        private void OnEnable()
        {
            itemBehaviour.Answered += CharacterReaction;
        }

        private void OnDisable()
        {
            // Unsubscribes only while Game.Exited is false.
            if (!Game.Exited)
            {
                itemBehaviour.Answered -= CharacterReaction;
            }
        }
    }
}
