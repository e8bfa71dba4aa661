namespace MelriZa.Resources.Constants
{
    /// <summary>
    /// Constantes que contém os nomes de algumas das fams que que são utilizadas pelo plugin
    /// </summary>
    public static class FamilyNames
    {
        /// <summary>
        /// Prefixo de nomeação para os CheckPoints em espaço do pluginda planejamento
        /// </summary>
        public static readonly string CheckPointPreName = "CheckPoint";

        /// <summary>
        /// Possui as configurações de quadro (beamframe) para realizar a segmentação temporária de partes
        /// </summary>
        public static readonly string BeamReplacement = "TL_BeamReplacement";

        /// <summary>
        /// Possui as configurações de parede (wall) para realizar a substituição dos beamframes no processo de segmentação temporária de partes
        /// </summary>
        public static readonly string WallReplacement = "TL_WallReplacement";
    }

}
