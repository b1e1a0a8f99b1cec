/*
 * Holds one chord as an ordered list of pitch offset and octave shift pairs: AddNote appends, and
 * the getters read by index, which GameSubscene also uses as the audio channel. An index at or
 * past NumberOfNotes throws.
 */
using System.Collections.Generic;

namespace Calnevan.HitTower.Engine
{
    public class KeySoundInfo
    {
        List<NoteInfo> m_NoteInfoList;
        public KeySoundInfo(){
            m_NoteInfoList = new List<NoteInfo>();
        }

        public void AddNote(float pitch, int numberOfOctaveShifted){
            NoteInfo noteInfo;
            noteInfo = new NoteInfo();
            noteInfo.Pitch = pitch;
            noteInfo.NumberOfOctaveShifted = numberOfOctaveShifted;
            m_NoteInfoList.Add(noteInfo);
        }

        public int NumberOfNotes{
            get{ return m_NoteInfoList.Count; }
        }

        public float GetPitch(int index){
            return m_NoteInfoList[index].Pitch;
        }

        public int GetNumberOfOctaveShifted(int index){
            return m_NoteInfoList[index].NumberOfOctaveShifted;
        }
    }
}
