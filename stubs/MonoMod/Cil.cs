// Stand-in for MonoMod.Cil's IL cursor over a method body (Mono.Cecil instructions): GotoNext moves to
// the next run of instructions matching the predicates, as MonoMod's does. The mod only has an unused
// helper that uses it; no IL hooks are applied by the stand-in.
using System;
using System.Collections.Generic;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace MonoMod.Cil
{
    public partial class ILContext
    {
        public ILContext(MethodDefinition method) { Method = method; }
        public MethodDefinition Method { get; }
        public IList<Instruction> Instrs => Method.Body.Instructions;
    }

    public partial class ILCursor
    {
        public ILCursor(MonoMod.Cil.ILContext context) { Context = context; }
        public ILContext Context { get; }
        public int Index { get; set; }

        public ILCursor GotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates)
        {
            IList<Instruction> instrs = Context.Instrs;
            for (int i = Index; i + predicates.Length <= instrs.Count; i++)
            {
                bool match = true;
                for (int p = 0; p < predicates.Length && match; p++) match = predicates[p](instrs[i + p]);
                if (!match) continue;
                Index = moveType == MoveType.After ? i + predicates.Length : i;
                return this;
            }
            throw new KeyNotFoundException("ILCursor: no match found");
        }
    }

    /// <summary>
    /// Only After is declared here; MonoMod's MoveType also has Before and AfterLabel.
    /// </summary>
    public enum MoveType : int { After = 1 }
}
