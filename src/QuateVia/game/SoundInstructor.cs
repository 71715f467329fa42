/*
 * Looks up interface instruction sounds by their enum name in the shared ResourceList and turns
 * them into AudioClips. NONE and missing resources give null. The list and fallback helpers are
 * built on the single-clip lookup.
 */
using System.Collections.Generic;
using QuateVia.game;
using UnityEngine;

namespace QuateVia.game
{
    public class SoundInstructor
    {
        public static Object GetInstruction(InstructionSound instructionSound)
        {
            if (instructionSound == InstructionSound.NONE)
                return null;

            // The path comes from the enum name, so a value named X maps to
            // "\sound\interface\X.ogg".
            string resourceLocator = "\\sound\\interface\\" + instructionSound + ".ogg";
            // The Exists check comes first, so a missing file returns null without calling
            // GetResource.
            if (!ResourceList.Instance.Exists(resourceLocator))
                return null;

            return ResourceList.Instance.GetResource(resourceLocator, true);
        }

        public static List<AudioClip> CreateInstructionsClips(IList<InstructionSound> instructionSounds)
        {
            // Null or empty input throws. Entries whose clip isn't found are skipped, so the
            // result can be shorter than the input, or even empty.
            if (instructionSounds == null || instructionSounds.Count <= 0)
                throw new System.ArgumentException("No arguments");
            List<AudioClip> clips = new List<AudioClip>();
            foreach (InstructionSound s in instructionSounds)
            {
                AudioClip clip = CreateInstructionClip(s);
                if (clip != null)
                    clips.Add(clip);
            }
            return clips;
        }

        public static AudioClip CreateInstructionClip(InstructionSound instructionSound)
        {
            Object resource = GetInstruction(instructionSound);

            if (resource != null)
                return resource as AudioClip;
            return null;
        }

        public static sound.RandomSound CreateInstruction(InstructionSound instructionSound)
        {
            if (instructionSound == InstructionSound.NONE)
                return null;
            // Folder and enum name are passed separately here, with no extension.
            return ResourceList.Instance.GetRandomSound("sound\\interface\\", instructionSound.ToString());
        }

        public static AudioClip CreateInstructionClip(InstructionSound instructionSound, InstructionSound defaultSound)
        {
            AudioClip instructionClip = CreateInstructionClip(instructionSound);
            // defaultSound is tried only when the first lookup gives null. The result stays null
            // if both lookups miss.
            if (instructionClip == null)
                instructionClip = CreateInstructionClip(defaultSound);
            return instructionClip;
        }
    }

}
