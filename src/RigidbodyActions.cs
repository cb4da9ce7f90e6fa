/*
 * Applies a Value's Vector2 as a force to the Rigidbody2D.
 */
using UnityEngine;
using CroquetAssets;

public class RigidbodyActions : MonoBehaviour
{

  public Rigidbody2D rigidbody2D;

  public void AddForce(Value value)
  {
    rigidbody2D.AddForce(value.Vector2);
  }

}
