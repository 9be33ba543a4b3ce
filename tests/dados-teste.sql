-- Members that the tests need beside the sample member 1001 (loaded once per run, idempotent).
INSERT INTO saturno.associado (matricula, cpf, data_nascimento, nome, cod_uregi) VALUES
 ('2002','11144477735','1980-07-20','João Pereira Lima',NULL)
ON CONFLICT DO NOTHING;
INSERT INTO tethys.associado (matricula, cpf, data_nascimento, nome, salario, simular_emprestimo) VALUES
 ('3003','39053344705','1975-11-02','Ana Costa Ribeiro',4000.00,false)
ON CONFLICT DO NOTHING;
INSERT INTO tethys.associado_fundo (matricula, fundo) VALUES ('3003',1) ON CONFLICT DO NOTHING;
