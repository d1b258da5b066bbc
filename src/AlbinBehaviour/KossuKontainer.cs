using System;
using System.Collections.Generic;
using UnityEngine;
/* 
 * This is the shit that counts the kossus and varit, used by albin to overwritre
 * Not a UI because not thatkind of shit bitchass!
 */

using UnityEngine.Events;

namespace AlbinBehaviour
{
    [Serializable]
    public class KossuKontainer : MonoBehaviour
    {
        public List<DateVatten> kossun;

        public UnityEvent<DateVatten> kossuAdded;
       /* Metoder */
       /* when new kossus added! */
       public void OnKossuAdded(DateVatten kossu)
       {
           kossun.Add(kossu);
           transform.GetChild(kossun.Count - 1).GetChild(0).gameObject.SetActive(true);
       }
    }
}
