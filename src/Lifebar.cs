/*
 * Shows lives as heart images, one per child, enabled from the first up to the life count, and can
 * blink one heart before hiding it. Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Lifebar : MonoBehaviour {

    Image[] hearts;

    public void Init() { 
        hearts = new Image[ transform.childCount];
        
        for (int i = 0; i < transform.childCount; i++) {
            hearts[i] = transform.GetChild(i).GetComponent<Image>();
        }
    }

    public void SetLifes(int lifes) { 
        for(int i = 0; i < hearts.Length; i++)
        {
            // Example: with five hearts and 3 lives, hearts 0 to 2 show.
            hearts[i].enabled = i < lifes;
        }
    }


    public void StartFlickeringHeart(int lifes, int flickerCount, float rate) {
        // Picks the heart of the last remaining life; an index out of range is ignored.
        int index = lifes - 1;
        if(index < 0 || index >= hearts.Length)
            return;

        StartCoroutine(flickering(hearts[index], flickerCount, rate));
    }

    IEnumerator flickering(Image img, int count, float rate) {
      

        // Toggles count + 1 times, rate seconds apart, then hides the heart whatever state it ends
        // in.
        while (count >= 0) {
            
            img.enabled = !img.enabled;
            count--;
            yield return new WaitForSeconds(rate); 
        }
        yield return new WaitForSeconds(rate);  
        img.enabled = false;
    }
}
