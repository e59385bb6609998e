/*
 * Event tag set holding only a DEFAULT value.
 */
using UnityEngine;

public enum EventTags
{
    DEFAULT
}
