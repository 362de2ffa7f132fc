/*
 * Shows a timed notification popup. ShowMe activates the window and sets its text, and the next
 * Update starts the shown animation and a five-second timer that hides it, unless a click hides it
 * sooner. When the close animation reports it has finished, the window clears isOpen and asks
 * NotificationManager for the next notification.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NotificationWindow : MonoBehaviour
{
    public Text descriptionText;
    private Animator animator;
    private bool mustShowMe;
    public bool isOpen;

    public void ShowMe(string text, Sprite spriteImage)
    {
        isOpen = true;
        if (!animator)
        {
            animator = gameObject.GetComponent<Animator>();
        }
        gameObject.SetActive(true);
        descriptionText.text = text;
        mustShowMe = true;
    }

    private void Update()
    {
        if (mustShowMe)
        {
            mustShowMe = false;
            animator.SetBool("IsShown", true);
            StartCoroutine(closeMe());
        }
    }

    public void handler_clickForHide()
    {
        animator.SetBool("IsShown", false);
    }

    public void handler_animationCloseFinished()
    {
        isOpen = false;
        NotificationManager.Instance.NextNotification();
    }

    private IEnumerator closeMe()
    {
        yield return new WaitForSeconds(5f);
        handler_clickForHide();
    }
}
