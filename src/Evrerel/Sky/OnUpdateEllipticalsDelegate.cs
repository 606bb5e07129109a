/*
 * Callback signature that receives the inserted, updated and removed EllipticalObject lists in one
 * call.
 */
using System.Collections.Generic;

namespace Evrerel.Sky
{
    public delegate void OnUpdateEllipticalsDelegate(List<EllipticalObject> inserted, List<EllipticalObject> updated,
        List<EllipticalObject> removed);
}
