/*
 * Component holding a course list reply, fetched by CourseView from its GameObject.
 */
using UnityEngine;

public class CourseAsset : MonoBehaviour
{
    public RecKeChengList RecKeChengList { get; set; }
}
