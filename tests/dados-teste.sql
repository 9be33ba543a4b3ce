-- Members that the tests need beside the sample member 1001 (loaded once per run, idempotent).
INSERT INTO saturno.associado (matricula, cpf, data_nascimento, nome, cod_uregi) VALUES
 ('2002','11144477735','1980-07-20','João Pereira Lima',NULL)
ON CONFLICT DO NOTHING;
