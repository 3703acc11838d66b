/*
 * Empty Unity component class whose behavior comes entirely from its generic CMonoSingleton base,
 * given itself as the type argument.
 */
using UnityEngine;

public class CManager : CMonoSingleton<CManager>
{
}
