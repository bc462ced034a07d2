using System;

namespace FoodApp.Frontend.Services
{
	
	/// <summary>
	/// Type d'opération effectuée
	/// </summary>
	public enum OperationType {

	/// <summary>
	/// Ajout d'une fiche
	/// </summary>
	Create,

	/// <summary>
	/// Mise à jour d'une fiche existante
	/// </summary>
	Update,

	/// <summary>
	/// Suppression d'une fiche existante
	/// </summary>
	Delete,

	/// <summary>
	/// Importe un ensemble de fiches
	/// </summary>
	Import,
	}
}
