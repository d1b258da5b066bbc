/*
 * Declares Boss as an Enemy subtype that adds a protected DropKey method.
 */
using UnityEngine;

namespace Enemies
{
    public class Boss : Enemy
    {
        protected void DropKey()
        {
            
        }
    }
}
