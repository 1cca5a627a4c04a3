/*
 * Treats several MainCharacter objects as one player. Only one is active at a time, and a button
 * or the C key moves to the next one at the same place. Every frame the inactive ones copy the
 * active one's weapon, bullets and life. Start loads every character and leaves only the first one
 * active.
 */
using UnityEngine;
using RALNEVAN.SpecialInput;
using System.Collections.Generic;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class MainCharactersHandler : MonoBehaviour
    {
        // private
        private int actualIndex = 0;
        // public
        public List<MainCharacter> MainCharactersList = new List<MainCharacter>();

        void Start()
        {
            // With no characters the handler deactivates itself, so Update, which indexes the
            // list, never runs on an empty list.
            if (MainCharactersList.Count <= 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                for (int i = 0; i < MainCharactersList.Count; i++)
                {
                    MainCharactersList[i].Load();
                    if (i > 0) MainCharactersList[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Switching is blocked while the active character is dead or inactive, but the
        /// synchronising loop below still runs every frame.
        /// </summary>
        void Update()
        {
            // no main character
            if (!MainCharacter.Singleton) return;

            // if the actual is not dead then keep it
            if (MainCharactersList[actualIndex].gameObject.activeSelf && !MainCharacter.Singleton.GetDeadState())
            {
                // change the character
                if (RALNEVANCrossPlatformInputManager.GetButtonUp("ChangeMainCharacter") || Input.GetKeyDown(KeyCode.C))
                {
                    // set all "main characters" off with mismos position from actual
                    for (int i = 0; i < MainCharactersList.Count; i++)
                    {
                        MainCharactersList[i].transform.position = MainCharactersList[actualIndex].transform.position;
                        MainCharactersList[i].transform.rotation = MainCharactersList[actualIndex].transform.rotation;
                        // Local values are assigned after the world ones, so where characters have
                        // different parents the local copy is what remains.
                        MainCharactersList[i].transform.localPosition = MainCharactersList[actualIndex].transform.localPosition;
                        MainCharactersList[i].transform.localRotation = MainCharactersList[actualIndex].transform.localRotation;
                        // set off
                        MainCharactersList[i].gameObject.SetActive(false);
                    }
                    //set the next index
                    actualIndex++;
                    // Wraps the index: with three characters, index 2 advances to 3, which becomes
                    // 0.
                    if (actualIndex >= MainCharactersList.Count)
                    {
                        actualIndex = 0;
                    }
                    // ChangeCharacter runs while the new character is still inactive, before it is
                    // switched on.
                    MainCharactersList[actualIndex].ChangeCharacter();
                    //set on the new
                    MainCharactersList[actualIndex].gameObject.SetActive(true);
                }
            }
            // synchronize all dates
            for (int i = 0; i < MainCharactersList.Count; i++)
            {
                // The active character is the source. Each other one takes its selected weapon
                // with the current bullet count, and its life, so a later switch starts from those
                // values.
                if (i != actualIndex)
                {
                    // set the actual weapon synchronized
                    MainCharactersList[i].SetSelectedWeapon(
                        MainCharactersList[actualIndex].GetSelectedWeapon(), 
                        MainCharactersList[actualIndex].GetActualWeaponActualBullets());   
                    // set the life synchronized
                    MainCharactersList[i].SetLife(MainCharactersList[actualIndex].GetLife());
                }
            }
        }

    }
}
