/*
 * Holds three vectors as the columns of a 3x3 matrix and computes its determinant once, using the
 * six-term rule of Sarrus.
 */
using UnityEngine;
public class Determinant
{
    public Vector3 column0;
    public Vector3 column1;
    public Vector3 column2;
    public float value;
    //calculate the value of the determinant
    public Determinant(Vector3 first,Vector3 second,Vector3 third)
    {
        column0 = first;
        column1 = second;
        column2 = third;
        // Computed only here, so later edits to the column fields leave value unchanged; identity
        // columns give 1.
        value = first.x * second.y * third.z + second.x * third.y * first.z + third.x * first.y * second.z - 
            first.z * second.y * third.x - second.z * third.y * first.x - third.z * first.y * second.x;
    }
}
