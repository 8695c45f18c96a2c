/*
 * SimpleSQL row with an integer ID and a Status; WXManager fetches rows by ID and tests Status.
 */
using SimpleSQL;
using UnityEngine;

public class User
{
    [PrimaryKey]
    public int ID { get; set; }
    public string Status { get; set; }
}
