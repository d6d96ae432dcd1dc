/*
 * Defines constants for 20 ms audio frames: a PCM frame size of 160, an AMR frame cap of 32, and
 * 50 frames a second.
 */
using UnityEngine;
using System.IO;

public class AMRFileCode : MonoBehaviour
{

    private const int PCM_Frame_Size = 160;

    /* 1 frame = 20ms*/
    private const int Max_Amr_Frame_Size = 32;

    //(1000ms / 20ms = 50)
    private const int Amr_Frame_Count_Pre_Second = 50;

    private void SkipToPCMAudioData(FileInfo file)
    {

        

    }




    int EncodeWaveFileToAMRFile()
    {


        return 0x00;

    }

}
