/*
 * Runs registered predicates on each Update call and, when one first returns true, invokes its
 * callback once and removes the entry. Entries can be suspended, resumed or aborted, optionally
 * firing the callback. Removal is deferred to a sweep that runs only after at least one entry was
 * marked for deletion.
 */
using System.Collections.Generic;
using System;

// All-around asserting method, allows until-assert
public class RepeatingAssert
{
    public List<AssertInfo> assertInfoList;
    private bool isDirty;

    public RepeatingAssert()
    {
        assertInfoList = new List<AssertInfo>();
    }

    public RepeatingAssert(int capacity)
    {
        assertInfoList = new List<AssertInfo>(capacity);
    }

    /// <summary>
    /// The returned entry is already active, and OnComplete can be attached to it before the next
    /// Update.
    /// </summary>
    public AssertInfo AssertUntil(Func<bool> predicate)
    {
        AssertInfo assertInfo = new AssertInfo();
        assertInfo.markDelete = false;
        assertInfo.predicate = predicate;
        assertInfoList.Add(assertInfo);
        return assertInfo;
    }

    public void Update()
    {
        // Assert all
        for (int i = 0; i < assertInfoList.Count; i++)
        {
            // Assert also returns true for entries aborted earlier, so those are swept on the next
            // Update.
            if (assertInfoList[i].Assert()) isDirty = true;
        }

        // Sweep will only iterate the list if it is marked dirty
        if (isDirty)
        {
            Sweep();
        }
    }

    private void Sweep()
    {
        int currIndex = 0;

        // The index advances only when nothing was removed, so the entry shifted into the current
        // slot is checked too.
        while (currIndex < assertInfoList.Count)
        {
            if (assertInfoList[currIndex].markDelete)
            {
                assertInfoList.RemoveAt(currIndex);
            }
            else
            {
                currIndex++;
            }
        }

        isDirty = false;
    } // end of method

    public class AssertInfo
    {
        public bool markDelete;
        public Func<bool> predicate;
        public Action onComplete;
        public bool isSuspended;

        public AssertInfo()
        {
        }

        public void OnComplete(Action callback)
        {
            onComplete = callback;
        }

        public bool Assert()
        {
            // A suspended entry is skipped but stays in the list.
            if (!isSuspended && !markDelete && predicate())
            {
                if (onComplete != null) onComplete();
                markDelete = true;
            }

            return markDelete;
        }

        public void Suspend()
        {
            isSuspended = true;
        }

        public void Resume()
        {
            isSuspended = false;
        }

        public void Abort(bool complete = false)
        {
            // Abort(true) fires the callback immediately, even when the predicate has never held.
            if (complete)
            {
                if (onComplete != null)
                    onComplete();
            }

            markDelete = true;
        }
    }
}
